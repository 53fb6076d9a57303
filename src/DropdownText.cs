/// <summary>
/// Pairs an integer value with text; ToString returns the text.
/// </summary>
public class DropdownText
{
	public DropdownText(int Value, string Text)
	{
		this.Value = Value;
		this.Text = Text;
	}

	public override string ToString()
	{
		return this.Text;
	}

	public int Value;

	public string Text;
}
