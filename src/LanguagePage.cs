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

	/// <summary>
	/// The language chosen on the page goes into the settings, which the settings page saves.
	/// </summary>
	protected override void OnDisable() {
		if ( GALNOTIA.Session.Settings.IsInitialized )
		{
			GALNOTIA.Session.Settings.Language = I2.Loc.LocalizationManager.CurrentLanguage;
		}

		base.OnDisable();
	}
}
