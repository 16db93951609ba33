namespace KNmIfinaBD.Tests
{
    using KNmIfinaBD;
    using System;
    using System.ServiceModel;
    using Xunit;

    public class KNmIfinaTest : IDisposable
    {
        private const int Puerto = 18523;
        private ServiceHost host = KNmIfinaWCF.Servicio.Abrir(Puerto);
        private readonly KNmIfina kactus = new KNmIfina();

        public KNmIfinaTest()
        {
            this.kactus.Set_Appserver("localhost:" + Puerto, "KNmIfina");
        }

        public void Dispose()
        {
            this.kactus.Dispose();
            this.host.Close();
        }

        [Fact]
        public void ProgramLoginAceptaUsuarioYRechazaVacio()
        {
            object datos;
            string error;
            Assert.Equal(0, this.kactus.ProgramLogin(new object[] { "ana" }, out datos, out error));
            Assert.Equal(new object[] { "ana" }, datos);
            Assert.Equal(1, this.kactus.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Usuario no válido", error);
        }
    }
}
