/*
 * Resolves translated text through I2 Localization and picks number formatting for the active
 * language. GetTermTranslation looks a term up, falls back to the key itself when no translation
 * exists, fills placeholders and then applies the requested letter case. cultureInfo and
 * IsCurrentLanguageCode both read LocalizationManager.CurrentLanguageCode.
 */
using System.Globalization;
using I2.Loc;
using UnityEngine;

public static class LocalizationHelper
{
    public static string GetTermTranslation(string key, Localize.TermModification modifier, params object[] args)
    {
        string term;
        if (!LocalizationManager.TryGetTermTranslation(key, out term))
        {
            term = key;
        }

        // Formatting runs before the case change, so inserted arguments are cased too; with no
        // args, braces in the text are left as they are.
        if (args != null && args.Length > 0)
        {
            term = string.Format(term, args);
        }

        switch (modifier)
        {
            case Localize.TermModification.ToUpper:
                term = term.ToUpper();
                break;
            case Localize.TermModification.ToLower:
                term = term.ToLower();
                break;
            case Localize.TermModification.ToUpperFirst:
                term = GoogleTranslation.UppercaseFirst(term);
                break;
            case Localize.TermModification.ToTitle:
                term = GoogleTranslation.TitleCase(term);
                break;
        }

        return term;
    }

    public static CultureInfo cultureInfo
    {
        get
        {
            CultureInfo ci;
            // A new CultureInfo is built on every read, and languages other than en, es and pt
            // fall back to en-us.
            if (IsCurrentLanguageCode("en"))
            {
                ci = new CultureInfo("en-us");
            }
            else if (IsCurrentLanguageCode("es"))
            {
                ci = new CultureInfo("es-es");
            }
            else if (IsCurrentLanguageCode("pt"))
            {
                ci = new CultureInfo("pt-br");
            }
            else
            {
                ci = new CultureInfo("en-us");
            }

            return ci;
        }
    }

    public static bool IsCurrentLanguageCode(string code)
    {
        // Exact, case-sensitive comparison, so a code such as en-US does not match en.
        if (LocalizationManager.CurrentLanguageCode == code)
            return true;

        return false;
    }
}
