/// <summary>
/// Saves the checkbox state to configuration under GetString's key, nothing more.
/// </summary>
public class ClassicCBAction : CheckBoxAction
{
	public static string GetString()
	{
		return string.Empty;
	}
	
	public override void Execute(bool status)
	{
		GameConfiguration.SetBool(GetString(), status);
	}
}
