/// <summary>
/// Saves the checkbox state under the casual-cursor key defined on Cursor.
/// </summary>
public class ModernCBAction : CheckBoxAction
{
	public static string GetString()
	{
		return Cursor.kCasualCursorString;
	}
	
	public override void Execute(bool status)
	{
		GameConfiguration.SetBool(GetString(), status);
	}
}
