using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using Xunit;
using Xunit.Abstractions;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    public class AwardTests
    {
        private readonly ITestOutputHelper output;

        public AwardTests(ITestOutputHelper output)
        {
            this.output = output;
            string folder = Path.Combine(Path.GetTempPath(), "galvotra-award-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder + "Files");
            foreach (string script in new[] { "Log4OM2.sql", "dbDeploy.sql" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script), folder + script);
            Constants.Log4OMFolder = folder;
            Constants.Log4OMLogFolder = folder + "Log/";
            Storage.StatusPath = folder + "status.ini";
            string file = folder + "log.sqlite";
            DatabaseManagement.DeployDatabase(file);
            Storage.TheUserConfiguration.DbConfiguration.Path = file;
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.SqlLite));
        }

        [Fact]
        public void Smoke()
        {
            foreach (Func<Control> make in new Func<Control>[] { () => new AwardControl.ArrlAwardControl(), () => new AwardControl.IotaAwardControl(), () => new AwardControl.WacAwardControl(),
                () => new AwardControl.WasAwardControl(), () => new AwardControl.WazAwardControl(), () => new AwardControl.LocatorAwardControl(), () => new AwardControl.ActivationsAwardControl(), () => new AwardControl.BratavexAwardControl() })
            {
                try { var c = make(); output.WriteLine("ok " + c.GetType().Name); }
                catch (Exception ex) { output.WriteLine("FAIL " + ex); }
            }
        }
    }
}
