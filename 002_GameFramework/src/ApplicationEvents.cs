namespace GameFramework
{
	using System;

	/// <summary>
	/// Only code in this assembly can raise these events, through the internal Fire methods; other
	/// code can only subscribe to them.
	/// </summary>
	public sealed class ApplicationEvents
	{
		public event Action<bool> OnFocus;
		public event Action<bool> OnPause;
		public event Action<string> OnSceneLoaded;
		public event Action<DataOptions> OnChangeOptions;
		public event Action OnClosing;
		public event Action OnPrepareSavingData;

		internal void FireOnFocus(bool value) {
			OnFocus.FireUnique(value);
		}

		internal void FireOnPause(bool value) {
			OnPause.FireUnique(value);
		}

		/// <summary>
		/// Fires this after scene execute has started
		/// </summary>
		internal void FireOnSceneLoaded(string value) {
			GameServiceLocator<DataOptions>.Events.Send(this.OnSceneLoaded, value);
		}
        
        /// <summary>
        /// Fires this event when options change
        /// </summary>
        internal void FireOnChangeOptions(DataOptions options)
        {
            // This uses the same static Events as the generic call above, reached through the
            // non-generic subclass.
            GameServiceLocator.Events.Send(OnChangeOptions, options);
        }

		/// <summary>
		/// Fires this event when the game is exiting
		/// </summary>
		internal void FireOnClosing() {
			OnClosing.FireUnique();
		}

		/// <summary>
		/// Fires this before a game is save and should be used to last minute saves to documents
		/// </summary>
		internal void FireOnPrepareSavingData() {
			OnPrepareSavingData.FireUnique();
		}
	}
}
