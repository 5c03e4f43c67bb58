using System.Text;

public class TextWrapper
{
	// Breaks the text into lines of at most width characters, between words
	public static string WordWrap(string text, int width)
	{
		string[] lWords = text.Split(' ');
		StringBuilder lResult = new StringBuilder();
		int lLineLength = 0;

		for (int i = 0; i < lWords.Length; i++)
		{
			if (lLineLength > 0)
			{
				if (lLineLength + 1 + lWords[i].Length > width)
				{
					lResult.Append('\n');
					lLineLength = 0;
				}
				else
				{
					lResult.Append(' ');
					lLineLength++;
				}
			}

			lResult.Append(lWords[i]);
			lLineLength += lWords[i].Length;
		}

		return lResult.ToString();
	}

	// Breaks every line of the text after width characters
	public static string CharacterWrap(string text, int width)
	{
		StringBuilder lResult = new StringBuilder();
		int lLineLength = 0;

		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '\n')
			{
				lLineLength = 0;
			}
			else if (lLineLength == width)
			{
				lResult.Append('\n');
				lLineLength = 1;
			}
			else
			{
				lLineLength++;
			}

			lResult.Append(text[i]);
		}

		return lResult.ToString();
	}
}
