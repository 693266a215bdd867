/*
 * Keeps a life-simulation save state in PlayerPrefs, split into nested static classes for
 * character stats, education, accommodation, transport, jobs and finance. Scalar values are read
 * and written straight through PlayerPrefs with defaults, while list-like state is cached in
 * static fields, parsed from JSON strings and rewritten whole after each change. Most setters
 * raise a static event after writing so listeners can refresh. Education, Accomodation and
 * Transport reload their caches on first property access, but Job's history is filled only by its
 * LoadData, which Awake calls. Job's members and every section's Reset need those caches to exist
 * already.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameData : MonoBehaviour {

	public static class Character {
        public static EventHandler ScoreChanged;
        public static EventHandler AgeChanged;
        public static EventHandler HealthLevelChanged;
        public static EventHandler FoodLevelChanged;

        /// <summary>
        /// When nothing is stored, the score is the rounded sum of both balances: with the starting
        /// 25 cash and 0 bank it reads as 25. The setter stores the value and raises ScoreChanged
        /// even if the value did not change.
        /// </summary>
        public static int Score {
            get { return PlayerPrefs.GetInt("char_score", (int)Math.Round(Finance.CashBalance + Finance.BankBalance)); }
            set { 
				PlayerPrefs.SetInt("char_score", value);
                if (ScoreChanged != null) ScoreChanged(null, new EventArgs());
			}
		}

		public static int Age {
			get { return PlayerPrefs.GetInt("char_age", _startingAge); }
			set { 
				PlayerPrefs.SetInt("char_age", value);
				if (AgeChanged != null) AgeChanged(null, new EventArgs());
			}
		}

		/// <summary>
		/// Values are clamped to 0..100, so 130 is stored as 100. Nothing is written and no event
		/// fires when the clamped value equals the current one, including the default of 25 when no
		/// key exists yet.
		/// </summary>
		public static int HealthLevel {
			get { return PlayerPrefs.GetInt("char_health_level", _startingHealthLevel); }
			set { 
				int clampedValue = Math.Min(Math.Max(0, value), 100);
				if (clampedValue != HealthLevel)
				{
					PlayerPrefs.SetInt("char_health_level", clampedValue); 
					if (HealthLevelChanged != null) HealthLevelChanged(null, new EventArgs());
				}
			}
		}

		public static int FoodLevel {
			get { return PlayerPrefs.GetInt("char_food_level", _startingFoodLevel); }
			set { 
				int clampedValue = Math.Min(Math.Max(0, value), 100);
				if (clampedValue != FoodLevel)
				{
					PlayerPrefs.SetInt("char_food_level", clampedValue); 
					if (FoodLevelChanged != null) FoodLevelChanged(null, new EventArgs());
				}
			}
		}

		public const int LifetimeAge = 21900;

		private const int _startingAge = 0;
		private const int _startingHealthLevel = 25;
		private const int _startingFoodLevel = 50;

        /// <summary>
        /// Score and Age always fire their events here, but the level setters stay silent if the
        /// levels already hold their starting values. PlayerPrefs.Save flushes these writes to
        /// disk.
        /// </summary>
        public static void Reset() {
            Score = 0;
            Age = 0;
            HealthLevel = _startingHealthLevel;
            FoodLevel = _startingFoodLevel;
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Unlocked ids are stored under "education_items" as a JSON array of objects with one "id"
    /// field each.
    /// </summary>
    public static class Education {
        public static event EventHandler EducationUnlocked;

        private static List<string> _unlockedList;
        
        public static List<string> UnlockedList
        {
            get
            {
                if (_unlockedList == null) LoadData();
                return _unlockedList;
            }
        }

        /// <summary>
        /// Replaces the cache on every call. A missing key parses as "[]" and gives an empty list,
        /// and each stored entry is expected to carry an "id" field.
        /// </summary>
        public static void LoadData() {
            _unlockedList = new List<string>();
            var jsonString = PlayerPrefs.GetString("education_items", "[]");
            var jsonData = new JSONObject(jsonString);
            foreach (var entry in jsonData.list) {
                var id = entry.GetField("id").str;
                _unlockedList.Add(id);
            }
        }

        /// <summary>
        /// Rebuilds the whole array from the cache and writes it without calling PlayerPrefs.Save,
        /// so the flush to disk comes from a later Save call.
        /// </summary>
        private static void SaveData() {
            var entryList = _unlockedList.Select(id => new JSONObject(new Dictionary<string, string> { { "id", id } }));
            var jsonData = new JSONObject(entryList.ToArray());
            PlayerPrefs.SetString("education_items", jsonData.ToString());
        }

		public static bool IsUnlocked(string id) {
			return UnlockedList.Contains(id);
		}

		/// <summary>
		/// Ids that are already unlocked are ignored, and no event is raised for them.
		/// </summary>
		public static void Unlock(string id) {
			if (!IsUnlocked(id)) {
				UnlockedList.Add(id);
				SaveData();
				if (EducationUnlocked != null) EducationUnlocked(null, new EventArgs());
			}
		}

        /// <summary>
        /// Works on the field directly, so the list must have been loaded before this runs. The
        /// event fires even when the list was already empty.
        /// </summary>
        public static void Reset() {
            _unlockedList.Clear();
            SaveData();
            if (EducationUnlocked != null) EducationUnlocked(null, new EventArgs());
        }
    }

    /// <summary>
    /// Stores one JSON object under "accomodation" that holds an "unlocked_items" id array and a
    /// "rent_state" map from id to an object with "remainingDays".
    /// </summary>
    public static class Accomodation {
        public static event EventHandler AccomodationUnlocked;
        public static event EventHandler RentChanged;
    
        public const int RentDuration = 30;

        private static Dictionary<string, int> _rentStateDict;
        private static List<string> _unlockedList;
        
        public static Dictionary<string, int> RentStateDict
        {
            get
            {
                if (_rentStateDict == null) LoadData();
                return _rentStateDict;
            }
        }

        public static List<string> UnlockedList
        {
            get
            {
                if (_unlockedList == null) LoadData();
                return _unlockedList;
            }
        }

        /// <summary>
        /// With no stored key, the default unlocks only "parents" and has no rent. Rent entries
        /// with zero or fewer remaining days are dropped while loading.
        /// </summary>
        public static void LoadData() {
            _unlockedList = new List<string>();
            _rentStateDict = new Dictionary<string, int>();
            var jsonString = PlayerPrefs.GetString("accomodation", "{\"unlocked_items\":[{\"id\":\"parents\"}]}");
            var objData = new JSONObject(jsonString);
            var jsonUnlockedArray = objData.GetField("unlocked_items");
            if (jsonUnlockedArray != null) {
                foreach (var unlockedEntry in jsonUnlockedArray.list) {
                    var id = unlockedEntry.GetField("id").str;
                    _unlockedList.Add(id);
                }
            }
            var jsonRentStateDict = objData.GetField("rent_state");
            if (jsonRentStateDict != null) {
                foreach (var jsonRentStateKey in jsonRentStateDict.keys) {
                    var jsonRentStateData = jsonRentStateDict.GetField(jsonRentStateKey);
                    var remainingDays = (int)jsonRentStateData.GetField("remainingDays").i;
                    if (remainingDays > 0) {
                        _rentStateDict.Add(jsonRentStateKey, remainingDays);
                    }
                }
            }
        }

        /// <summary>
        /// Goes through RentStateDict, which loads the data if needed, and leaves out non-positive
        /// rent entries, so expired rents are never written.
        /// </summary>
        private static void SaveData() {
            var unlockedItemsEntries = _unlockedList.Select(id => new JSONObject(new Dictionary<string, string> { { "id", id } }));
            var jsonRentStateDict = new Dictionary<string, JSONObject>();
            foreach (var idDataPair in RentStateDict) {
                if (idDataPair.Value > 0) {
                    var jsonRentData = new Dictionary<string, JSONObject> { {"remainingDays", new JSONObject(idDataPair.Value )}};
                    jsonRentStateDict.Add(idDataPair.Key, new JSONObject(jsonRentData));
                }
            }
            var objData = new JSONObject();
            objData.AddField("unlocked_items", new JSONObject(unlockedItemsEntries.ToArray()));
            objData.AddField("rent_state", new JSONObject(jsonRentStateDict));
            PlayerPrefs.SetString("accomodation", objData.ToString());
        }

		public static bool IsUnlocked(string id) {
			return UnlockedList.Contains(id);
		}

		public static void Unlock(string id) {
			if (!IsUnlocked(id)) {
				UnlockedList.Add(id);
				SaveData();
				if (AccomodationUnlocked != null) AccomodationUnlocked(null, new EventArgs());
			}
		}
		
		/// <summary>
		/// Acts only for an id found in StaticGameData.AccomodationInfoList whose contract type is
		/// Rent. Unknown ids and other contract types do nothing. A rent that is still running is
		/// neither extended nor restarted.
		/// </summary>
		public static void StartRent(string id, int rentDuration) {
			var accomodationInfo = StaticGameData.AccomodationInfoList
				.Where(info => (info.Id == id))
				.FirstOrDefault();
				
			if (accomodationInfo != null)
			{
				if (accomodationInfo.ContractType != StaticGameData.AccomodationInfo.ContractTypeEnum.Rent)
				{
					return;
				}

				if (!IsRenting(id))
				{
					RentStateDict.Add(id, rentDuration);
					SaveData();
					if (RentChanged != null) RentChanged(null, new EventArgs());
				}
			}
		}
		
		/// <summary>
		/// True only when the id has a stored count above zero.
		/// </summary>
		public static bool IsRenting(string id) {
            var remainingDays = 0;
            if (RentStateDict.TryGetValue(id, out remainingDays) && remainingDays > 0) return true;
			else return false;
		}

        /// <summary>
        /// Returns 0 for ids that have no entry.
        /// </summary>
        public static int RentRemaining(string id) {
			var remainingDays = 0;
            RentStateDict.TryGetValue(id, out remainingDays);
            return remainingDays;
        }

		/// <summary>
		/// Called once per in-game day. It subtracts one from every entry and removes those that
		/// reach zero, so 30 becomes 29 and 1 is removed. The field is replaced by a new
		/// dictionary. An empty dictionary means no save and no event.
		/// </summary>
		public static void UpdateDayRental() {
            if (RentStateDict.Count > 0) {
                _rentStateDict = RentStateDict.Select(idDataPair => new KeyValuePair<string, int>(idDataPair.Key, idDataPair.Value - 1))
                    .Where(idDataPair => (idDataPair.Value > 0))
                    .ToDictionary(
                        idDataPair => idDataPair.Key,
                        idDataPair => idDataPair.Value
                    );
                SaveData();
                if (RentChanged != null) RentChanged(null, new EventArgs());
            }
		}
		
		/// <summary>
		/// True if any accommodation at the given level or higher is unlocked or has a running
		/// rent. For example, with level 2 requested, an unlocked level-3 entry is enough.
		/// </summary>
		public static bool HasLevelOrAbove(int level)
		{
			var accomodationInfos = 
				StaticGameData.AccomodationInfoList
				.Where(accomodationInfo => (accomodationInfo.Level >= level));
			foreach (var accomodation in accomodationInfos)
			{
				if (UnlockedList.Contains(accomodation.Id))
				{
					return true;
				}
				else if (RentStateDict.ContainsKey(accomodation.Id) && RentStateDict[accomodation.Id] > 0)
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Restores the default where only "parents" is unlocked. Clear works on the field
        /// directly, so the rent data must have been loaded first.
        /// </summary>
        public static void Reset() {
            _unlockedList = new List<string> { "parents" };
            _rentStateDict.Clear();
            SaveData();
            if (AccomodationUnlocked != null) AccomodationUnlocked(null, new EventArgs());
            if (RentChanged != null) RentChanged(null, new EventArgs());
        }
    }

    /// <summary>
    /// Follows the same load, save and unlock pattern as Education, under the "transport_items"
    /// key.
    /// </summary>
    public static class Transport {
        public static event EventHandler TransportUnlocked;

        private static List<string> _unlockedList;
        
        public static List<string> UnlockedList
        {
            get
            {
                if (_unlockedList == null) LoadData();
                return _unlockedList;
            }
        }

        public static void LoadData() {
            _unlockedList = new List<string>();
            var jsonString = PlayerPrefs.GetString("transport_items", "[]");
            var jsonData = new JSONObject(jsonString);
            foreach (var entry in jsonData.list) {
                var id = entry.GetField("id").str;
                _unlockedList.Add(id);
            }
        }

        private static void SaveData() {
            var entryList = _unlockedList.Select(id => new JSONObject(new Dictionary<string, string> { { "id", id } }));
            var jsonData = new JSONObject(entryList.ToArray());
            PlayerPrefs.SetString("transport_items", jsonData.ToString());
        }

		public static bool IsUnlocked(string id) {
			return UnlockedList.Contains(id);
		}

		public static void Unlock(string id) {
			if (!IsUnlocked(id)) {
				UnlockedList.Add(id);
				SaveData();
				if (TransportUnlocked != null) TransportUnlocked(null, new EventArgs());
			}
		}

        /// <summary>
        /// Uses the field directly, so the list must have been loaded before this runs.
        /// </summary>
        public static void Reset() {
            _unlockedList.Clear();
            SaveData();
            if (TransportUnlocked != null) TransportUnlocked(null, new EventArgs());
        }
    }

    /// <summary>
    /// The current job id is a plain string under "job_current". The job history is a JSON id array
    /// under "previous_jobs".
    /// </summary>
    public static class Job {
        public static event EventHandler CurrentJobChanged;
        public static event EventHandler NewJob;

        /// <summary>
        /// Has no lazy loading: it stays null until LoadData runs, and SetCurrent, HadJobPreviously
        /// and Reset all use it.
        /// </summary>
        public static List<string> _previousJobs;
        
		public static string GetCurrent() {
            return PlayerPrefs.GetString("job_current", _startingJob);
        }

		/// <summary>
		/// Does nothing when the id is already current. A first-time id joins the history before
		/// NewJob fires, then CurrentJobChanged fires, and the history is saved only after both
		/// events.
		/// </summary>
		public static void SetCurrent(string id)
		{
			if (id != GetCurrent())
			{
				PlayerPrefs.SetString("job_current", id);
                if (!_previousJobs.Contains(id)) {
					_previousJobs.Add(id);
					if (NewJob != null) NewJob(null, new EventArgs());
				}
				if (CurrentJobChanged != null) CurrentJobChanged(null, new EventArgs());
                SaveData();
			}
		}
		
		public static bool HadJobPreviously(string id) {
			return _previousJobs.Contains(id);
		}

		/// <summary>
		/// Needs every education and transport requirement to be unlocked, plus some accommodation
		/// at the minimum level or above. An empty requirement list counts as satisfied because All
		/// returns true on an empty sequence.
		/// </summary>
		public static bool AreRequirementsSatisfied(string id) {
			// Get job info.
			var job = StaticGameData.JobInfoList
				.Where(jobInfo => (jobInfo.Id == id))
				.FirstOrDefault();
				
			var educationRequirementsSatisfied = job.EducationRequirements
				.All(requirementId => GameData.Education.UnlockedList.Contains(requirementId));
				
			var transportRequirementsSatisfied = job.TransportRequirements
				.All(requirementId => GameData.Transport.UnlockedList.Contains(requirementId));
				
			var accomodationRequirementsSatisfied = GameData.Accomodation.HasLevelOrAbove(job.MinimumAccomodationLevel);
			return (educationRequirementsSatisfied && transportRequirementsSatisfied && accomodationRequirementsSatisfied);
		}

        /// <summary>
        /// With nothing stored, the history defaults to a one-entry array holding the starting job.
        /// </summary>
        public static void LoadData()
        {
            _previousJobs = new List<string>();
            var jsonString = PlayerPrefs.GetString("previous_jobs", string.Format("[{{\"id\": \"{0}\"}}]", _startingJob));
            var jsonData = new JSONObject(jsonString);
            foreach (var entry in jsonData.list)
            {
                var id = entry.GetField("id").str;
                _previousJobs.Add(id);
            }
        }

        public static void SaveData()
        {
            var entryList = _previousJobs.Select(id => new JSONObject(new Dictionary<string, string> { { "id", id } }));
            var jsonData = new JSONObject(entryList.ToArray());
            PlayerPrefs.SetString("previous_jobs", jsonData.ToString());
        }

        public static void Reset() {
            // The history is rebuilt before SetCurrent, so that call never raises NewJob for the
            // starting job. It is saved here too, as SetCurrent saves nothing when the current job
            // is already the starting job.
            _previousJobs = new List<string> { _startingJob };
            SetCurrent(_startingJob);
            SaveData();
        }

        public static readonly string _startingJob = "pop_bubbles";
    }

    /// <summary>
    /// Balances are floats stored under their own keys. Interest builds up daily in
    /// PendingBankInterest and moves to cash on a payout.
    /// </summary>
    public static class Finance {
		public static int InterestPayoutPeriod {
			get { return 30; }
		}

        public static float PendingBankInterest {
            get { return PlayerPrefs.GetFloat("pending_bank_interest", 0f); }
            set { PlayerPrefs.SetFloat("pending_bank_interest", value); }
        }

		/// <summary>
		/// Writes and raises CashBalanceChanged only when the new value differs. BankBalance below
		/// follows the same rule.
		/// </summary>
		public static float CashBalance {
			get { return PlayerPrefs.GetFloat("cash_balance", _startingCashBalance); }
			set {
				if (value != CashBalance)
				{
					PlayerPrefs.SetFloat("cash_balance", value);
					if (CashBalanceChanged != null) CashBalanceChanged(null, new EventArgs());
				}
			}
		}

		public static float BankBalance {
			get { return PlayerPrefs.GetFloat("bank_balance", _startingBankBalance); }
			set {
				if (value != BankBalance)
				{
					PlayerPrefs.SetFloat("bank_balance", value);
					if (BankBalanceChanged != null) BankBalanceChanged(null, new EventArgs());
				}
			}
		}

		public static float BankInterestRate {
			get { return 2.5f; }
		}

        public static EventHandler CashBalanceChanged;
        public static EventHandler BankBalanceChanged;

        private const float _startingCashBalance = 25f;
        private const float _startingBankBalance = 0f;

        /// <summary>
        /// Adds one day's share of the yearly rate split over the payout period. A negative balance
        /// counts as zero. For example, 1200 in the bank gives 1200 × 2.5 / 100 / 30 = 1.0 pending
        /// per call.
        /// </summary>
        public static void AccumulateBankInterest() {
            var daySubInterest = Math.Max(BankBalance, 0f) * BankInterestRate / 100f / InterestPayoutPeriod;
            PendingBankInterest += daySubInterest;
        }

        /// <summary>
        /// Moves all pending interest into cash and zeroes it. The score gains the rounded amount,
        /// so a payout of 0.4 adds 0.4 cash but nothing to the score.
        /// </summary>
        public static void ExecuteBankInterestPayout() {
            var payoutAmount = PendingBankInterest;
            PendingBankInterest = 0f;
            // Read before the cash write, as an unstored score follows the balances.
            var score = Character.Score;
            CashBalance += payoutAmount;
            Character.Score = score + (int)Math.Round(payoutAmount);
        }

        /// <summary>
        /// The balance setters skip writes for unchanged values, while the pending interest is
        /// always written. Save then flushes all pending PlayerPrefs changes.
        /// </summary>
        public static void Reset() {
            CashBalance = _startingCashBalance;
            BankBalance = _startingBankBalance;
            PendingBankInterest = 0f;
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Builds the cached lists when the component wakes. Character and Finance need no loading
    /// because they read PlayerPrefs directly.
    /// </summary>
    public void Awake()
    {
		GameData.Education.LoadData();
		GameData.Accomodation.LoadData();
		GameData.Transport.LoadData();
		GameData.Job.LoadData();
    }
	
    /// <summary>
    /// Assumes Awake has already loaded the caches. Character resets first and stores a score of 0,
    /// so the later cash reset no longer feeds the score default. Finance runs last, and its
    /// PlayerPrefs.Save also flushes the earlier sections' writes.
    /// </summary>
    public static void Reset() {
        GameData.Character.Reset();
        GameData.Education.Reset();
        GameData.Accomodation.Reset();
        GameData.Transport.Reset();
        GameData.Job.Reset();
        GameData.Finance.Reset();
    }
}
