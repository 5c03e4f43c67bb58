/// <summary>
/// This abstract class defines the action to be performed when a checkbox (CheckboxButton element)
/// has its status flags changed (that is, it is turned off).
/// </summary>
public abstract class CheckBoxAction
{
	public abstract void Execute(bool status);
}
