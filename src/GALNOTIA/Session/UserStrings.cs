/*
 * Holds shared localization terms for sign-in, sign-out, profile-change and storage-loading
 * prompts, plus button labels.
 */
using Utility.Localization;

namespace GALNOTIA.Session
{
	public static class UserStrings
	{
		/// <summary>
		/// Each key string is passed as written, so it must match a key in the localization data
		/// exactly.
		/// </summary>
		public static I2LocalizationTerm SIGN_IN_WAIT_TERM				= new I2LocalizationTerm( "XBOX_ONE_USER_SIGNIN_WAIT" );
		public static I2LocalizationTerm SIGN_OUT_WAIT_TERM				= new I2LocalizationTerm( "XBOX_ONE_USER_SIGNOUT_WAIT" );
		public static I2LocalizationTerm STORAGE_WAIT_TERM				= new I2LocalizationTerm( "XBOX_ONE_USER_LOAD" );
		public static I2LocalizationTerm SIGN_IN_CANCEL_TERM			= new I2LocalizationTerm( "XBOX_ONE_USER_SIGN_IN_CANCEL" );
		public static I2LocalizationTerm SIGN_IN_ERROR_TERM				= new I2LocalizationTerm( "XBOX_ONE_USER_SIGN_IN_ERROR" );
		public static I2LocalizationTerm SIGN_OUT_TERM					= new I2LocalizationTerm( "XBOX_ONE_USER_SIGN_OUT" );
		public static I2LocalizationTerm CHANGE_TERM					= new I2LocalizationTerm( "XBOX_ONE_USER_CHANGE" );
		public static I2LocalizationTerm CONFIRM_TERM					= new I2LocalizationTerm( "XBOX_ONE_USER_CONFIRM" );

		/// <summary>
		/// These are button label terms; the back-to-menu key uses a different naming form from the
		/// others, with a space and no prefix.
		/// </summary>
		public static I2LocalizationTerm BUTTON_CHANGE_PROFILE_TERM		= new I2LocalizationTerm( "XBOX_ONE_BUTTON_CHANGE_PROFILE" );
		public static I2LocalizationTerm BUTTON_SIGN_IN_TERM			= new I2LocalizationTerm( "XBOX_ONE_BUTTON_SIGN_IN" );
		public static I2LocalizationTerm BUTTON_BACK_TO_MENU_TERM		= new I2LocalizationTerm( "BACK TO MENU" );
	}
}
