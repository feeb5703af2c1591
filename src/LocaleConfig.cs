/*
 * Holds localization keys mapped to integers; the dictionary starts null.
 */
using System.Collections.Generic;

public class LocaleConfig{

	public Dictionary<string,int> localizations;
}
