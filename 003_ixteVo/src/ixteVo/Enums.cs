using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace ixteVo
{
	/// <summary>
	/// None is last with value 5, so default(ComboButtonAction) is Left, not None.
	/// </summary>
	internal enum ComboButtonAction
	{
		Left,
		Right,
		Up,
		Down,
		Center,
		None
	}
	
	/// <summary>
	/// ON_OFF is 0 and therefore the default.
	/// </summary>
	internal enum Mode
	{
		ON_OFF,
		SOFT
	}
	
	internal enum Logo
	{
		PrivoVel,
		BelraTix
	}
	
    /// <summary>
    /// 波形源枚举
    /// </summary>
    public enum SweepMode
    {
        /// <summary>
        /// 复位
        /// </summary>
        Fixed,
        /// <summary>
        /// 扫描
        /// </summary>
        Sweep,
        /// <summary>
        /// 跳频
        /// </summary>
        Hop
    }
    
}
