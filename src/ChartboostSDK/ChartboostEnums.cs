using UnityEngine;

namespace ChartboostSDK
{
	/**
	 * Use to specify click error code
	 */ 
	public enum CBClickError : int
	{
		/// <summary>
		/// Values count from 0 in declaration order, so reordering changes each code.
		/// </summary>
		UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	}
	
	/**
	 * Use to specify how a high score or level achievement should be interpreted
	 */ 
	public enum CBLevelType : int
	{
		/// <summary>
		/// Explicit values start at 1; keep them fixed when adding members.
		/// </summary>
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA = 2,
		CHARACTER_LEVEL = 3,
		OTHER_SEQUENTIAL = 4,
		OTHER_NONSEQUENTIAL = 5
	}

	/** Controls whether this app will honor the Android status bar, that area at the top of the screen that
	 * contains icons for battery level, clock, etc. 
	 */
	public enum CBStatusBarBehavior : int
	{
		/** What this applications behavior was before the status bar options were added.
		 * When no status bar option is in use this behavior will be exhibited. */
		Ignore,
		/** Respects the display of the status bar as the user sets the behavior. Will hide/show 
		 * the status bar as soon as a CBMobileView is used, even before it has loaded */
		RespectButtons,
		/** We show whatever behavior the user has set for the app via swipes. We never hide or show
		 * the status bar, and only respect what the user has set. */
		Respect
	}
}
