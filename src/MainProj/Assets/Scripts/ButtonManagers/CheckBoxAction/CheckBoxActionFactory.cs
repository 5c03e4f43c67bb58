/// <summary>
/// Maintains a central pool of CheckBoxActions to facilitate its requesting to objects.
/// </summary>
public class CheckBoxActionFactory
{
	/// <summary>
	/// All of the types that are defined for CBActions to happen.
	/// </summary>
	public enum ObjectTypes
	{
		FullScreen,
		ScrollMenu,
		IZonesAid,
		Subtitles,
		ClassicCursor,
		ModernCursor
	}
	
	/// <summary>
	/// Returns the requested action.
	/// </summary>
	/// <returns>
	/// The action, or null if the <paramref name="type"/> is not supported.
	/// </returns>
	/// <param name='type'>
	/// The requested action.
	/// </param>
	public static CheckBoxAction GetAction(ObjectTypes type)
	{
		CheckBoxAction ret = null;
		switch(type)
		{
		case ObjectTypes.FullScreen:
			ret = new FullscreenCBAction();
			break;
		case ObjectTypes.ScrollMenu:
			ret = new ScrollInventoryCBAction();
			break;
		case ObjectTypes.IZonesAid:
			ret = new IZonesAidCBAction();
			break;
		case ObjectTypes.Subtitles:
			ret = new SubtitlesCBAction();
			break;
		}
		return ret;
	}
	
	public static string GetActionString(ObjectTypes type) 
	{
		string ret = string.Empty;
		switch(type)
		{
		case ObjectTypes.FullScreen:
			ret = FullscreenCBAction.GetString();
			break;
		case ObjectTypes.ScrollMenu:
			ret = ScrollInventoryCBAction.GetString();
			break;
		case ObjectTypes.IZonesAid:
			ret = IZonesAidCBAction.GetString();
			break;
		case ObjectTypes.Subtitles:
			ret = SubtitlesCBAction.GetString();
			break;
		}
		return ret;
	}
}
