/*
 * Drives a USB signal source that appears as a virtual serial port, using text commands whose
 * value the device echoes back. A constructor sets the USB product ID, which CheckPort joins with
 * the fixed vendor ID to find matching device instances in the Windows registry. GetActivePorts
 * keeps the system COM names that match, and AllocateDefaultPort assigns one to the shared
 * SerialPort. After Open, the Set methods build a command and parameter and pass them to Write,
 * which sends the line and polls for the reply. Failures come back through return values or a
 * success flag, and Write and the Set methods also show message boxes.
 */
using System;
using System.IO.Ports;
using System.Collections.ObjectModel;
using Microsoft.Win32;

using System.Windows.Forms;

namespace UsgDevice
{
    /// <summary>
    /// Selects the product ID a constructor uses: USG402 maps to 09b3 and USG602 to 0aad.
    /// </summary>
    public enum CWSPN
    {
        USG402  =   0,
        USG602
    }

    public class viUsbCwSource
    {
        /// <summary>
        /// Single port shared by every method. Its name comes from AllocateDefaultPort or PortName,
        /// and Open must succeed before Write can exchange data.
        /// </summary>
        private SerialPort serPort= new SerialPort();
        /// <summary>
        /// Joined with PID into the registry key name VID_2047&amp;PID_&lt;pid&gt; in CheckPort.
        /// </summary>
        private string VID = "2047";
        private string PID { get; set; }
        public string PortName {
            get { return serPort.PortName; } 
            set { serPort.PortName = value; }
        }

        public CWSPN DeviceType = CWSPN.USG602;

        public bool IsOpen { get { return serPort.IsOpen; } }
        /// <summary>
        /// Upper bound on polling rounds in both Write overloads. With 25 ms sleeps this allows
        /// about 2.5 s, and with 5 ms sleeps about 0.5 s.
        /// </summary>
        private int MaxTrial = 100;
        /// <summary>
        /// Reply text gathered by the last Write. It is returned even when the exchange fails.
        /// </summary>
        private string readback = string.Empty;

        public viUsbCwSource(string pid)
        {
            this.PID = pid;
            AllocateDefaultPort();
        }

        /// <summary>
        /// Uses product ID 09b3, and DeviceType keeps its initializer value.
        /// </summary>
        public viUsbCwSource():this("09b3") {
        }
        public viUsbCwSource(CWSPN pn) {
            this.DeviceType = pn;

            switch (DeviceType)
            {
                case CWSPN.USG402:
                    this.PID = "09b3";
                    break;

                case CWSPN.USG602:
                    this.PID = "0aad";
                    break;
            }

            AllocateDefaultPort();
        }
        /// <summary>
        /// Scans for matching ports, assigns activeSources[0] to the port and returns true when
        /// that port object is not open. With no match the name becomes the placeholder "NoPort"
        /// and the result is false.
        /// </summary>
        public bool AllocateDefaultPort()
        {
            Collection<string> activeSources = GetActivePorts();
            if (activeSources.Count > 0)
            {
                for (int i = 0; i < activeSources.Count;i++)
                {
                    serPort.PortName = activeSources[0];
                    if (!serPort.IsOpen)
                        return true;
                }
                return false;
            }
            else
            {
                serPort.PortName = "NoPort";
                return false;
            }
        }

        public bool Open()
        {
            // When already open, it only discards pending input so stale bytes are not read as the
            // next reply.
            if (IsOpen)
            {
                if (serPort.BytesToRead > 0) serPort.ReadExisting();
                return true;
            }
            else {
                try
                {
                    // Any exception, for example for a name that matches no port, yields false.
                    serPort.Open();
                    if (serPort.BytesToRead > 0) serPort.ReadExisting();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool Close()
        {
            try
            {
                serPort.Close();
                return true;  
            }
            catch
            {
                return false;
            }
        }
        public string Write(string cmd, string parm,out bool success)
        {
            try
            {
                // Flushes leftover input first so the loop below only sees the answer to this
                // command.
                if (serPort.BytesToRead > 0) serPort.ReadExisting();
                readback = string.Empty;
                serPort.WriteLine(cmd + parm + "\n");
                int i = 0;

                // Polls every 25 ms and appends what arrived, stopping once the trimmed text
                // equals parm, which the device echoes back. For example, if the echo is complete
                // on the third poll, i is left at 2 and success is true. If no matching echo
                // arrives in 100 polls, i is left at 100 and success is false.
                for (; i < MaxTrial; i++)
                {
                    System.Threading.Thread.Sleep(25);
                    if (serPort.BytesToRead > 0)
                    {
                        readback += serPort.ReadExisting();
                        
                        if (readback.Trim() == parm)  {
                            break;
                        }
                    }
                }
                success = i < MaxTrial;
                return readback;
            }
            catch (Exception ex)
            {
                 // Shows the exception and returns whatever was read before it, with success
                 // false.
                 MessageBox.Show(ex.ToString(),
                        "Fail To Write Usb Port",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                 success=false;
                 return readback;
            }
        }
        public string Write(string cmd, out bool success)
        {
            try
            {
                if (serPort.BytesToRead > 0) serPort.ReadExisting();
                readback = string.Empty;
                serPort.WriteLine(cmd + "\n");
                int i = 0;
                
                // Unlike the echo overload, this stops on the first poll that finds any bytes,
                // whatever they contain, and returns only what had arrived by then.
                for (; i < MaxTrial; i++)
                {
                    System.Threading.Thread.Sleep(5);
                    if (serPort.BytesToRead > 0)
                    {
                        readback += serPort.ReadExisting();
                        break;
                    }
                }
                success = i < MaxTrial;
                return readback;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(),
                       "Fail To Write Usb Port",
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Error);
                success = false;
                return readback;
            }
        }
        public Collection<string> GetActivePorts()
        {
            // Keeps the COM names that CheckPort links to this device's VID and PID, in the order
            // GetPortNames returns them. The collection is empty when none match.
            string[] ports = SerialPort.GetPortNames();

            Collection<string> activeSources = new Collection<string>();
            for(int i=0;i<ports.Length;i++)
            {
                if (CheckPort(ports[i]))
                {
                    activeSources.Add(ports[i]);
                }
            }
            return activeSources;
        }
        public bool CheckPort(string portname)
        {
            bool result = false;
            string[] serialNumbers;
            RegistryKey regkey;
            int left = 0;
            int right = 0;

            // Example: with PID 0aad the key is VID_2047&PID_0aad.
            string realPID = "VID_" + VID + "&PID_" + PID;

            try
            {
                regkey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\" + realPID);
                if (regkey == null)
                {
                    return false;
                }

                // Each subkey is one device instance recorded by Windows, so several can map to
                // different COM names.
                serialNumbers = regkey.GetSubKeyNames();

                foreach (string serialNumber in serialNumbers)
                {
                    regkey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\" + realPID);
                    regkey = regkey.OpenSubKey(serialNumber);
                    string friendlyName = regkey.GetValue("FriendlyName").ToString();
                    // Takes the text inside the last parentheses of the friendly name and compares
                    // it exactly with portname. For example, "USB Serial Device (COM7)" gives
                    // COM7.
                    left = friendlyName.LastIndexOf('(') + 1;
                    right = friendlyName.LastIndexOf(')');
                    if (friendlyName.Substring(left, right - left) == portname)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any exception, such as an instance without FriendlyName, ends the scan, but a match
            // found before it still counts.
            return result;
        }

        public string SetFrequency(double freq,out bool success) {
            string parameter = freq.ToString();
            string readback = string.Empty;
            success = false;
            try
            {
                // The command mnemonic carries its own trailing space, so the text sent starts
                // with, for example, "FREQ 100".
                readback = Write("FREQ ", parameter, out success);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(),
                    "Failed to Set Frequency",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            return readback;
        }
        public string SetPower(double pwr,out bool success) {
            success = false;
            // Invariant culture keeps a dot as the decimal separator, so 10.5 becomes "10.5",
            // which is also the string Write compares against the echo.
            string parameter = pwr.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string readback = string.Empty;
            try
            {
                readback = Write("POWR ", parameter, out success);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(),
                    "Failed to Set Power",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            return readback;
        }
        public string SetOutput(bool on_off,out bool success) {
            success = false;
            string parameter = string.Empty;
            string readback = string.Empty;
            try
            {
                // On maps to "1" and off to "0". A missing echo shows a warning in addition to
                // returning success false.
                if (on_off) parameter = "1";
                else parameter = "0";
                readback = Write("OUTP ", parameter, out success);
                if(!success)
                    MessageBox.Show("Fail To Set Output","USG402B",MessageBoxButtons.OK,MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(),
                    "Failed to Set Output",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

            return readback;
        }

        public string SetRef(bool exref, out bool success)
        {
            success = false;
            string parameter = string.Empty;
            string readback = string.Empty;
            try
            {
                // Sends REFE with "1" when exref is true and "0" otherwise, then warns if the
                // value was not echoed.
                if (exref) parameter = "1";
                else parameter = "0";
                readback = Write("REFE ", parameter, out success);
                if (!success)
                    MessageBox.Show("Fail To Set Output", "USG402B", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(),
                    "Failed to Set Output",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

            return readback;
        }
    }
}
