/*
 * The languages of the game's texts. The value is the index into TranslationDictionary's string
 * arrays, so the order must match theirs: English first, Polish second.
 */
public enum Language
{
    English,
    Polish
}
