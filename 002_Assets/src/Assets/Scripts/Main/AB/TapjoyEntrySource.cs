/// <summary>
/// Lists UI entry points a source can be recorded from, with Invalid as zero.
/// </summary>
public enum TapjoyEntrySource
{
	Invalid,
	MachineScreen,
	MainHUD,
	ResourceInfoDialog,
	TapjoySalePopup,
	OutOfResource,
	ResourceOfferPopup
}
