using System;

	/// <summary>
	/// Serializable structure storing an hints and it's value.
	/// </summary>
    public class HintData {
        public string ID;
        public int unlockedHints = 0;

        /// <summary>
        /// Starts with zero unlocked hints and a null ID.
        /// </summary>
        public HintData() {}

        /// <summary>
        /// Creating from an ID alone counts one hint as already unlocked.
        /// </summary>
        public HintData(string ID) {
            this.ID = ID;
            unlockedHints = 1;
        }

    public HintData(string ID, int unlockedHints) {
        this.ID = ID;
        this.unlockedHints = unlockedHints;
        }
    }
