/// <summary>
/// Opens its panel like UIDisplaySwitchNoSwitch and tells its listeners that it is shown.
/// </summary>
public class UIDisplaySwitch : UIDisplaySwitchNoSwitch
{
	event System.Action onShow;
	public event System.Action OnShow
	{
		add { onShow += value; }
		remove { onShow -= value; }
	}

	protected override void Show()
	{
		base.Show();

		if(onShow != null)
		{
			onShow();
		}
	}
}
