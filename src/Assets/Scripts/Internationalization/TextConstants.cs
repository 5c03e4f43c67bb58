// Phrase ids that scripts name, numbered as XMLTextReader.CalculateEpisodeLevel reads them: Monday, two digits of level,
// then the phrase (Mortimer's room 7 on Monday 7: its table is text/<language>/7_7).
public class TextConstants
{
	public const long MORTIMER7_PHRASE_1 = 7070001;
	public const long MORTIMER7_PHRASE_6 = 7070006;
}
