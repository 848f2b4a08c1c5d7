/*
 * Checks that the Usg303 and UsgDevice classes resolve serial ports by product and that
 * UsgDevice's setters reach the source.
 */
using Xunit;

namespace ixteVo.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void PortsAreFoundByProductId()
        {
            // The test expects exactly one active /dev/tty port for USG303, the same port that
            // UsgDevice reports for USG602. It expects no port for USG402, for which UsgDevice
            // reports the text NoPort.
            string port = Assert.Single(new Usg303.viUsbCwSource(Usg303.CWSPN.USG303).GetActivePorts());
            Assert.StartsWith("/dev/tty", port);
            Assert.Equal(port, new UsgDevice.viUsbCwSource(UsgDevice.CWSPN.USG602).PortName);
            Assert.Empty(new Usg303.viUsbCwSource(Usg303.CWSPN.USG402).GetActivePorts());
            Assert.Equal("NoPort", new UsgDevice.viUsbCwSource(UsgDevice.CWSPN.USG402).PortName);
        }

        [Fact]
        public void UsgDeviceSetsTheSource()
        {
            UsgDevice.viUsbCwSource usb = new UsgDevice.viUsbCwSource(UsgDevice.CWSPN.USG602);
            // power gets a starting value because it is assigned inside a lambda, which does not
            // count as definite assignment before it is read on the check line.
            bool frequency, power = false, output, reference;
            Assert.True(usb.Open());
            // SetFrequency returns the source's reply, which is trimmed before it is compared.
            Assert.Equal("123456789", usb.SetFrequency(123456789, out frequency).Trim());
            Source.UnderCommaCulture(() => usb.SetPower(-5.5, out power));
            usb.SetOutput(true, out output);
            usb.SetRef(true, out reference);
            usb.Close();
            Assert.True(frequency && power && output && reference);
            Assert.Equal("-5.5", Source.Ask("POWR?"));
            Assert.Equal("1", Source.Ask("REFE?"));
        }
    }
}
