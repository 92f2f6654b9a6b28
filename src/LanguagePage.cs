public class LanguagePage : DialogPage {

	/// <summary>
	/// firstSelected must be set before base.OnEnable. The current language's button wins,
	/// otherwise the first language button is used.
	/// </summary>
	protected override void OnEnable() {
		foreach( var setLanguage in GetComponentsInChildren<I2.Loc.SetLanguage>())
		{
			if ( setLanguage._Language == I2.Loc.LocalizationManager.CurrentLanguage)
			{
				firstSelected = setLanguage.gameObject;
				break;
			}
		}

		if ( firstSelected == null )
		{
			var setLanguage = GetComponentInChildren<I2.Loc.SetLanguage>();
			if ( setLanguage != null )
			{
				firstSelected = setLanguage.gameObject;
			}
		}

		base.OnEnable();
	}
}
