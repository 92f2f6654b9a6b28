/*
 * A pager item whose label is the localized text of its term, or the raw term when localization
 * fails.
 */
using Utility.Localization;
using UnityEngine;

public class LocalizedPagerItem : PagerItem
{
	private ILocalizationTerm labelTerm;

	public LocalizedPagerItem(ILocalizationTerm label_term, object value = null) : base(value)
	{
		this.labelTerm = label_term;
	}

	public override string ToString()
	{
		string text;
		if (this.labelTerm.TryLocalize(out text))
		{
			return text;
		}
		return this.labelTerm.Term;
	}
}
