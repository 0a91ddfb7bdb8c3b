/*
 * ToolTip with an info icon that shows even when its form is inactive.
 */
namespace PIMControls
{
	class CoolTip : System.Windows.Forms.ToolTip
	{
		public CoolTip() 
		{	
			// Next tooltip appears without delay when moving between controls.
			this.ReshowDelay = 0;
			base.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			base.ShowAlways = true;
		}
	}
}
