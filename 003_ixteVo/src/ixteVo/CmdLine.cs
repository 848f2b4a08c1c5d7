/*
 * Configures a USB signal source once from four command-line strings and reports the outcome as an
 * integer. AutoRun parses the frequency, power, reference-select and RF-output arguments, then
 * opens the shared usb device. It sends settings in a fixed order and checks each reply, either by
 * comparing the echoed value or by querying "err?". It then sets the reference and closes the
 * device. Each failing step returns its own negative code, 0 means too few arguments, and 1 means
 * every step passed.
 */
using System;
using Usg303;

namespace ixteVo
{
    public class CmdLine
    {
        /// <summary>
        /// One device handle per CmdLine instance; AutoRun opens it only after all arguments parse
        /// and closes it as its last step.
        /// </summary>
        viUsbCwSource usb = new viUsbCwSource(CWSPN.USG303);

        /// <summary>
        /// Command line mode
        /// </summary>
        /// <param name="cmds">
        /// Command line arguments 
        /// 0: long  : Frequency
        /// 1: float : Power
        /// 2: bool  : REF / INT
        /// 3: bool  : RF ON/OFF 
        /// </param>
        public int AutoRun(string[] cmds) // コマンドラインモードでの実行
        {
            // Fewer than four arguments returns 0, which is kept distinct from the negative parse
            // and device codes; arguments beyond index 3 are ignored.
            if (cmds.Length < 4) //引数が4以上なければエラー
            {
                return 0;
            }

            long freq =0;
            try // 周波数
            {
                // Convert.ToInt64 throws on text such as "100.5" or "1e8" and on values out of
                // long range; the catch maps any of these to -1.
                freq = Convert.ToInt64(cmds[0]);
            }
            catch
            {
                return -1;
            }

            float power = 0f;
            try // パワー
            {
                power = Convert.ToSingle(cmds[1]);
            }
            catch
            {
                return -2;
            }

            bool refSelect = false;
            try // クロック
            {
                // Convert.ToBoolean on a string accepts only "True" or "False" in any letter case,
                // so "1" or "on" fail here with -3.
                refSelect = Convert.ToBoolean(cmds[2]);
            }
            catch
            {
                return -3;
            }

            bool rfOut = false;
            try // 出力
            {
                rfOut = Convert.ToBoolean(cmds[3]);
            }
            catch
            {
                return -4;
            }

            // Parsing finishes before this point, so malformed input never reaches the device.
            if (!usb.Open())
            {
                return -11;
            }

            // mode is fixed to SOFT, so the SOFT case of each switch below is the path that runs.
            Mode mode = Mode.SOFT;

            bool is_Ok = false;
            string result = string.Empty;
            int errCode = 0;

            if (rfOut) //RF ON なら 出力→周波数→出力レベル→クロック
            {
                switch (mode)
                {
                    case Mode.ON_OFF:

                        result = usb.SetOutput(rfOut, out is_Ok);
                        if (!is_Ok)
                        {
                            return -21;
                        }
                        if (Convert.ToBoolean(Convert.ToInt32(result)) != rfOut)
                        {
                            return -21;
                        }
                        break;

                    case Mode.SOFT:
                        result = usb.SetOutput(rfOut, out is_Ok);
                        if (!is_Ok)
                        {
                            return -21;
                        }
                        // The reply is read as an integer and then as a bool, so "1" gives true,
                        // "0" gives false, and any other nonzero integer also gives true.
                        if (Convert.ToBoolean(Convert.ToInt32(result)) != rfOut)
                        {
                            return -21;
                        }
                        // 周波数設定
                        result = usb.SetFrequency(freq, out is_Ok);
                        if (!is_Ok)
                        {
                            return -17;
                        }
                        // An exact echo is required: sending 2400000000 passes only if the reply
                        // parses to 2400000000.
                        if (Convert.ToInt64(result) != freq)
                        {
                            return -17;
                        }
                        result = usb.Write("err?", out is_Ok);
                        // A non-numeric reply to the error query makes Convert.ToInt32 throw, and
                        // that exception propagates out of AutoRun rather than becoming a return
                        // code.
                        errCode = Convert.ToInt32(result);
                        if (errCode != 0)
                        {
                            return -17;
                        }
                        // パワー設定
                        result = usb.SetPower(power, out is_Ok);
                        if (!is_Ok)
                        {
                            return -18;
                        }
                        // The reply is parsed with the invariant culture so that a "." decimal
                        // point reads correctly, and the comparison uses exact float equality:
                        // 10.5 passes only if the reply parses to exactly 10.5.
                        if (Convert.ToSingle(result, System.Globalization.CultureInfo.InvariantCulture) != power)
                        {
                            return -18;
                        }
                        result = usb.Write("err?", out is_Ok);
                        errCode = Convert.ToInt32(result);
                        if (errCode != 0)
                        {
                            return -18;
                        }
                        break;
                }
            }
            else // RF OFF なら 出力 -> 周波数（初期値） -> 出力レベル（初期値） -> クロック
            {
                switch (mode)
                {
                    case Mode.ON_OFF:
                        result = usb.SetOutput(rfOut, out is_Ok);
                        if (!is_Ok)
                        {
                            return -21;
                        }
                        if (Convert.ToBoolean(Convert.ToInt32(result)) != rfOut)
                        {
                            return -21;
                        }
                        break;

                    case Mode.SOFT:
                        // With RF off, the frequency sent is the fixed 100000000 rather than the
                        // command-line value, and the same echo and error checks follow.
                        result = usb.SetFrequency(100000000, out is_Ok);   // 周波数
                        if (!is_Ok)
                        {
                            return -17;
                        }
                        if (Convert.ToInt64(result) != 100000000)
                        {
                            return -17;
                        }
                        result = usb.Write("err?", out is_Ok);
                        errCode = Convert.ToInt32(result);
                        if (errCode != 0)
                        {
                            return -17;
                        }

                        result = usb.Write("pwrc 0", out is_Ok);           // 出力(OFF)
                        if (!is_Ok)
                        {
                            return -18;
                        }
                        if (Convert.ToInt64(result) != 0)
                        {
                            return -17;
                        }

                        // Channels 0 and 1 receive the same value, and each reply must echo 4095.
                        result = usb.Write("vca0 4095", out is_Ok);           // パワー
                        if (!is_Ok)
                        {
                            return -18;
                        }
                        if (Convert.ToInt64(result) != 4095)
                        {
                            return -17;
                        }

                        result = usb.Write("vca1 4095", out is_Ok);
                        if (!is_Ok)
                        {
                            return -18;
                        }
                        if (Convert.ToInt64(result) != 4095)
                        {
                            return -18;
                        }

                        break;
                }
            }

            // Reference selection runs after either RF branch, so it is always the last setting,
            // and it uses the same integer-to-bool echo check as the output step.
            result = usb.SetRef(refSelect, out is_Ok);
            if (!is_Ok)
            {
                return -20;
            }

            if (Convert.ToBoolean(Convert.ToInt32(result)) != refSelect)
            {
                return -20;
            }

            // A failed close returns -12 even though every setting has already been applied and
            // verified.
            if (!usb.Close())
            {
                return -12;
            }

            return 1;
        }
    }
}
