/*
 * Controls a USB CW signal source through the virtual serial port that the device exposes. A
 * constructor picks a product ID, either given directly or taken from a device type.
 * AllocateDefaultPort then uses GetActivePorts and CheckPort to find serial ports whose names
 * appear in the registry entries for the fixed vendor ID and that product ID. After Open, each Set
 * method turns its argument into text and calls Write, which sends the command line and polls for
 * a reply. All calls share one SerialPort and one readback field.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Usg303
{
    public class viUsbCwSource
    {
        /// <summary>
        /// Product ID text that CheckPort joins with VID to build the registry key name for the
        /// device.
        /// </summary>
        private string PID { get; set; }
        public string PortName 
        {
            get
            {
                return serPort.PortName;
            }
            set
            {
                serPort.PortName = value;
            }
        }
        public bool IsOpen
        {
            get
            {
                return serPort.IsOpen;
            }
        }

        /// <summary>
        /// The one port that every open, close, write and port lookup in the class works on.
        /// </summary>
        SerialPort serPort = new SerialPort();
        public CWSPN DeviceType = CWSPN.USG303;
        /// <summary>
        /// Vendor ID that CheckPort puts into a key name, e.g. VID_2047&amp;PID_09b3.
        /// </summary>
        string VID = "2047";

        /// <summary>
        /// Number of polls Write makes before it gives up. At 25 ms per poll the wait is about 2.5
        /// s, and at 5 ms per poll it is about 0.5 s.
        /// </summary>
        int MaxTrial = 100;

        /// <summary>
        /// Holds the reply from the latest Write. Each Write clears it before sending.
        /// </summary>
        string readback = String.Empty;

        public viUsbCwSource(string pid)
        {
            PID = pid;
            AllocateDefaultPort();
        }

        /// <summary>
        /// Uses product ID 09b3, the same ID the type constructor gives USG402, while DeviceType
        /// keeps its default of USG303.
        /// </summary>
        public viUsbCwSource():this ( "09b3" )
        {
        }

        /// <summary>
        /// USG602 and USG303 both map to product ID 0aad. Port allocation needs PID, so it runs
        /// only after the switch.
        /// </summary>
        public viUsbCwSource(CWSPN pn)
        {
            this.DeviceType = pn;
            switch (this.DeviceType)
            {
                case CWSPN.USG402:
                    {
                        PID = "09b3";
                    }
                    break;
                case CWSPN.USG602:
                    {
                        PID = "0aad";
                    }
                    break;
                case CWSPN.USG303:
                    {
                        PID = "0aad";
                    }
                    break;
            }
            AllocateDefaultPort();
        }

        /// <summary>
        /// Sets PortName to the first matching port. If no device matches, the name becomes NoPort,
        /// so a later Open fails inside its catch and returns false. Returns true only when a
        /// matching port was found and is not already open.
        /// </summary>
        public bool AllocateDefaultPort()
        {
            Collection<string> ports = GetActivePorts();
            
            if (ports.Count > 0)
            {
                for(int i = 0; i < ports.Count; i++)
                {
                    //assign to the first port;
                    this.serPort.PortName = ports[0];
                    if (!serPort.IsOpen)
                        return true;
                }
                return false;
            }
            else
            {
                this.serPort.PortName = @"NoPort";
                return false;
            }
        }

        /// <summary>
        /// Reads and discards any bytes already waiting, so stale data does not mix into the reply
        /// to the next Write. Reports failure by returning false rather than throwing.
        /// </summary>
        public bool Open()
        {
            if (IsOpen)
            {
                if (serPort.BytesToRead > 0)
                    serPort.ReadExisting();
                return true;
            }
            else
            {
                try
                {
                    serPort.Open();
                    if (serPort.BytesToRead > 0)
                        serPort.ReadExisting();
                    return true;
                }
                catch 
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns false instead of passing on an exception from SerialPort.Close.
        /// </summary>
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
        
        /// <summary>
        /// Sends cmd and parm joined together, e.g. "FREQ " and "1000000" become FREQ 1000000.
        /// Polls every 25 ms and returns only the bytes available at the first poll that finds any.
        /// </summary>
        public String Write(string cmd, string parm,out bool success)
        {

            try
            {
                if (serPort.BytesToRead > 0)
                    serPort.ReadExisting();
                readback = String.Empty;
                serPort.WriteLine(cmd + parm + "\n");
                int t;
                for (t = 0; t < MaxTrial; t++)
                {
                    Thread.Sleep(25);
                    if (serPort.BytesToRead > 0)
                    {
                        readback += serPort.ReadExisting();
                        break;
                    }
                }
                // A break leaves t below MaxTrial, so success means some reply arrived. If no
                // reply comes, the loop ends with t equal to 100 and success is false.
                success = t < MaxTrial;
                return readback;
            }
            catch (System.Exception ex)
            {
                // Errors are shown in a dialog instead of being thrown. The return value is
                // whatever readback held when the fault happened.
                MessageBox.Show(ex.ToString(), "Fail To Write Usb Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
                success = false;
                return readback;
            }
        }
        /// <summary>
        /// Same exchange as the two-argument overload but with no parameter, and it polls every 5
        /// ms.
        /// </summary>
        public String Write(string cmd,out bool success)
        {
            try
            {
                if (serPort.BytesToRead > 0)
                    serPort.ReadExisting();
                readback = String.Empty;
                serPort.WriteLine(cmd + "\n");
                int t;
                for (t = 0; t < MaxTrial; t++)
                {
                    Thread.Sleep(5);
                    if (serPort.BytesToRead > 0)
                    {
                        readback += serPort.ReadExisting();
                        break;
                    }
                }
                success = t < MaxTrial;
                return readback;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Fail To Write Usb Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
                success = false;
                return readback;
            }
        }
        /// <summary>
        /// Get Active Important Ports containing the PID
        /// </summary>
        /// <returns></returns>
        public Collection<string> GetActivePorts()
        {
            // Keeps the operating system's port names that CheckPort accepts, in the order
            // GetPortNames gives them.
            string[] portnames = SerialPort.GetPortNames();
            Collection<string> ports = new Collection<string>();
            for (int i = 0; i < portnames.Length; i++)
            {
                if (CheckPort(portnames[i]))
                {
                   ports.Add(portnames[i]);
                }
            }
            return ports;
        }


        /// <summary>
        /// Check the PID of the serial port;
        /// </summary>
        /// <param name="portname"></param>
        /// <returns></returns>
        public bool CheckPort(string portname)
        {
            bool inside = false;
            string[] serialno;
            RegistryKey regkey;
            int left = 0;
            int right = 0;
            string[] valuenames;
            string realPID = "VID_" + VID + "&PID_" + PID;
            try
            {
                // A missing key means no device with this VID and PID has ever been enumerated, so
                // no port can match.
                regkey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\" + realPID);
                if (regkey == null)
                {
                    return false;
                }

                // Each subkey is one instance of the device, so one VID/PID pair can map to
                // several ports.
                serialno = regkey.GetSubKeyNames();

                foreach (string s in serialno)
                {
                    regkey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\" + realPID);
                    regkey = regkey.OpenSubKey(s);
                    valuenames = regkey.GetValueNames();
                    if (valuenames.Contains("FriendlyName"))
                    {
                        string desc = regkey.GetValue("FriendlyName").ToString();
                        // For a FriendlyName such as USB Serial Device (COM5), left and right
                        // bracket the text inside the last parentheses, giving COM5. If there are
                        // no parentheses, Substring throws, the empty catch ends the search, and
                        // the result is whatever matches were found before.
                        left = desc.LastIndexOf('(') + 1;
                        right = desc.LastIndexOf(')');

                        if (desc.Substring(left, right - left) == portname)
                        {
                            inside = true;
                        }
                    }
                }
            }
            catch (Exception) { }

            // True if any device instance named this port.
            return inside;
        }
        /// <summary>
        /// Set CW Frequency in Hz
        /// </summary>
        /// <param name="freq">Frequency Setting (Unit Hz)</param>
        /// <param name="success">Check whether the data is being written</param>
        /// <returns></returns>
        public string SetFrequency(double freq, out bool success)
        {
            string parameter = freq.ToString();
            string returndata = String.Empty;
            success = false;
            try
            {
                // The trailing space in the keyword separates it from the value. On failure,
                // returndata stays empty.
                returndata = Write(@"FREQ ", parameter, out success);
            }
            catch (System.Exception)
            {
            }
            return returndata;
        }
        /// <summary>
        /// Set CW Power in dBm
        /// </summary>
        /// <param name="pwr"> Dbm Power Setting</param>
        /// <param name="success">Check whether the data is being written</param>
        /// <returns></returns>
        public string SetPower(double pwr, out bool success)
        {
            success = false;
            // Invariant culture always writes a dot as the decimal separator, e.g. -10.5 becomes
            // -10.5 under any locale.
            string parameter = pwr.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string returndata = String.Empty;
            try
            {
                returndata = Write(@"POWR ", parameter, out success);
            }
            catch (System.Exception)
            {

            }
            return returndata;
        }
        /// <summary>
        /// Set Output On or Off
        /// </summary>
        /// <param name="on_off">on or off</param>
        /// <param name="success">Check whether the data is being written</param>
        /// <returns></returns>
        public string SetOutput(bool on_off, out bool success)
        {
            success = false;
            string parameter = String.Empty;
            string returndata = String.Empty;
            try
            {
                // The device takes the on/off state as the digit 1 or 0.
                if (on_off)
                    parameter = @"1";
                else
                    parameter = @"0";
                returndata = Write(@"OUTP ", parameter, out success);
                // Besides setting success to false, the user also sees a warning dialog when no
                // reply arrives.
                if (!success)
                    MessageBox.Show("Fail To Set Output", "USG402B", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.Exception)
            {

            }
            return returndata;
        }
        /// <summary>
        /// Set External Reference ON or OFF
        /// </summary>
        /// <param name="exref">True or False</param>
        /// <param name="success">Check whether the data is being written</param>
        /// <returns></returns>
        public string SetRef(bool exref, out bool success)
        {
            success = false;
            string parameter = String.Empty;
            string returndata = String.Empty;
            try
            {
                if (exref)
                    parameter = @"1";
                else
                    parameter = @"0";
                // Same 1/0 encoding and warning as SetOutput, but sent with the EXREF keyword.
                returndata = Write(@"EXREF ", parameter, out success);
                if (!success)
                    MessageBox.Show("Fail To Set Output", "USG402B", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.Exception)
            {

            }
            return returndata;
        }

    }
    /// <summary>
    /// Device models that the type constructor maps to product IDs.
    /// </summary>
    public enum CWSPN
    {
        USG402 = 0,
        USG602 = 1,
        USG303 = 2
    }
}
