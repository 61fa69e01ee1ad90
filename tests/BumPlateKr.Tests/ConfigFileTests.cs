/*
 * Deserializes Config/Config.xml from the test run's base directory into a Config with
 * XmlSerializer, then checks its line number, database flag, serial port, baud rate, verify-skip
 * and reprint flags.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using BumPlate;
using Xunit;

namespace BumPlateKr.Tests
{
    public class ConfigFileTests
    {
        [Fact]
        public void ShippedConfigReadsAsMainWindowReadsIt()
        {
            Config config;
            // The file must sit under the base directory; if it is missing, the reader throws and
            // the test fails before any assertion runs.
            using (StreamReader reader = new StreamReader(Path.Combine(AppContext.BaseDirectory, "Config", "Config.xml")))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Config));
                config = (Config)serializer.Deserialize(reader);
            }

            Assert.Equal("1", config.LineNo);
            Assert.True(config.UseDB);
            Assert.Equal("COM1", config.COMMPORT);
            Assert.Equal(9600, config.Baudrate);
            Assert.False(config.SkipVerifyResult);
            Assert.False(config.RePrintEnable);
        }
    }
}
