// Menu phrase ids that scripts name ("textos menu", read by MenuInternationalization.GetPhrase)
public enum PhrasesEnum
{
	kRuletaQuestion = 1122,
	kRuletaError = 1123
}
