/*
 * Term accessors are grouped by category: each nested static class stands for one term category,
 * and each property builds its key as the category, a slash and the property name. The key is
 * looked up through Get on every read, so nothing is cached here and each access goes back to
 * LocalizationManager.
 */
namespace I2.Loc {
	/// <summary>
	/// The project's term accessors (I2 Localization generates this class from the project's
	/// terms): each reads its term through LocalizationManager.
	/// </summary>
	public static class ScriptLocalization {
		/// <summary>
		/// The term key goes unchanged to LocalizationManager.GetTermTranslation; what comes back
		/// for an unknown key is decided there.
		/// </summary>
		public static string Get(string term) {
			return LocalizationManager.GetTermTranslation(term);
		}

		/// <summary>
		/// Keys here are POPUP/ plus the property name, so IAP_STORE_FAILED reads the term
		/// POPUP/IAP_STORE_FAILED.
		/// </summary>
		public static class POPUP {
			public static string IAP_STORE_CONNECTING { get { return Get("POPUP/IAP_STORE_CONNECTING"); } }
			public static string IAP_STORE_FAILED { get { return Get("POPUP/IAP_STORE_FAILED"); } }
			public static string IAP_STORE_SUCCESS { get { return Get("POPUP/IAP_STORE_SUCCESS"); } }
			public static string NO_INTERNET_CONNECTION { get { return Get("POPUP/NO_INTERNET_CONNECTION"); } }
			public static string RATEUS_DESCRIPTION { get { return Get("POPUP/RATEUS_DESCRIPTION"); } }
			public static string RATEUS_FEEDBACK { get { return Get("POPUP/RATEUS_FEEDBACK"); } }
			public static string RATEUS_LATER { get { return Get("POPUP/RATEUS_LATER"); } }
			public static string RATEUS_TITLE { get { return Get("POPUP/RATEUS_TITLE"); } }
			public static string RATEUS_YES { get { return Get("POPUP/RATEUS_YES"); } }
		}

		public static class UI {
			public static string LANGUAGE { get { return Get("UI/LANGUAGE"); } }
		}

		public static class UI_FACEBOOK {
			public static string INFO { get { return Get("UI_FACEBOOK/INFO"); } }
		}

		public static class UI_HINTS {
			public static string BUY_BOOK { get { return Get("UI_HINTS/BUY_BOOK"); } }
			/// <summary>
			/// HINT_BULB and HINT_BULBS read two separate terms; callers pick between them.
			/// </summary>
			public static string HINT_BULB { get { return Get("UI_HINTS/HINT_BULB"); } }
			public static string HINT_BULBS { get { return Get("UI_HINTS/HINT_BULBS"); } }
		}

		public static class UI_MENU {
			/// <summary>
			/// Same property name as UI_QUIT.ARE_YOU_SURE but a different key,
			/// UI_MENU/ARE_YOU_SURE, so the two texts are translated separately.
			/// </summary>
			public static string ARE_YOU_SURE { get { return Get("UI_MENU/ARE_YOU_SURE"); } }
			public static string ARE_YOU_SURE_CHALLENGE { get { return Get("UI_MENU/ARE_YOU_SURE_CHALLENGE"); } }
		}

		public static class UI_QUIT {
			public static string ARE_YOU_SURE { get { return Get("UI_QUIT/ARE_YOU_SURE"); } }
		}

		/// <summary>
		/// Each plain entry and its ALL_ counterpart, such as BONES and ALL_BONES, read separate
		/// terms.
		/// </summary>
		public static class UI_STATS {
			public static string ACHIEVEMENTS { get { return Get("UI_STATS/ACHIEVEMENTS"); } }
			public static string ALL_BONES { get { return Get("UI_STATS/ALL_BONES"); } }
			public static string ALL_BULBS { get { return Get("UI_STATS/ALL_BULBS"); } }
			public static string ALL_SKINS { get { return Get("UI_STATS/ALL_SKINS"); } }
			public static string BONES { get { return Get("UI_STATS/BONES"); } }
			public static string BULBS { get { return Get("UI_STATS/BULBS"); } }
			public static string SKINS { get { return Get("UI_STATS/SKINS"); } }
			public static string STATS { get { return Get("UI_STATS/STATS"); } }
		}
	}
}
