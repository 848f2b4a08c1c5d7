/*
 * Pairs a decimal value in MHz with one in dBm, shown as text with six and two decimals.
 */
namespace ixteVo
{
    public class uState
    {
        public decimal _f;
        public decimal _p;

        public uState(decimal f, decimal p)
        {
            this._f = f;
            this._p = p;
        }

        public string Info
        {
            get
            {
                return (_f.ToString("F6") + " [MHz]; " + _p.ToString("F2") + " [dBm]");
            }
        }
    }
}
