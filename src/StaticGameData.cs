/*
 * Holds game catalogues for food, health, education, accommodation, jobs and transport. Each is
 * parsed from a JSON text asset under Resources into a static list of small classes whose
 * properties have private setters. Each public list property loads its catalogue on first access,
 * so callers can read it before this component starts; Start then reloads all six, and each reload
 * replaces the list with a new instance. Every loader expects the asset's root to be a JSON array
 * of objects and reads fields by exact name.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticGameData : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance of the component and every caller share one copy of each
    /// catalogue; null means that catalogue has not been loaded yet.
    /// </summary>
    private static List<FoodInfo> _foodInfoList;
    private static List<HealthInfo> _healthInfoList;
    private static List<EducationInfo> _educationInfoList;
    private static List<AccomodationInfo> _accomodationInfoList;
    private static List<JobInfo> _jobInfoList;
    private static List<TransportInfo> _transportInfoList;
    
    /// <summary>
    /// Lazy getter: a read while the field is null runs the loader synchronously on the calling
    /// thread, and later reads return that same list object until a loader runs again. The five
    /// properties below follow the same pattern, each with its own loader.
    /// </summary>
    public static List<FoodInfo> FoodInfoList
    {
        get
        {
            if (_foodInfoList == null)
            {
                LoadFoodData();
            }

            return _foodInfoList;
        }
    }
    
    public static List<HealthInfo> HealthInfoList
    {
        get
        {
            if (_healthInfoList == null)
            {
                LoadHealthData();
            }

            return _healthInfoList;
        }
    }
    
    public static List<EducationInfo> EducationInfoList
    {
        get
        {
            if (_educationInfoList == null)
            {
                LoadEducationData();
            }

            return _educationInfoList;
        }
    }
    
    public static List<AccomodationInfo> AccomodationInfoList
    {
        get
        {
            if (_accomodationInfoList == null)
            {
                LoadAccomodationData();
            }

            return _accomodationInfoList;
        }
    }

    public static List<JobInfo> JobInfoList
    {
        get
        {
            if (_jobInfoList == null)
            {
                LoadJobData();
            }

            return _jobInfoList;
        }
    }

    public static List<TransportInfo> TransportInfoList
    {
        get
        {
            if (_transportInfoList == null)
            {
                LoadTransportData();
            }

            return _transportInfoList;
        }
    }
    #region Load Data
    /// <summary>
    /// Reloads all six catalogues even if getters already loaded some. A list reference that a
    /// caller kept from an earlier read then points at the old list, not the one the property now
    /// returns.
    /// </summary>
    private void Start()
    {
        LoadFoodData();
        LoadHealthData();
        LoadEducationData();
        LoadAccomodationData();
        LoadJobData();
        LoadTransportData();
    }
    
    private static void LoadFoodData()
    {
        // The field is assigned before parsing starts. If parsing throws partway, the field stays
        // non-null with only the records added so far, and the getter will not try again.
        _foodInfoList = new List<FoodInfo>();
        
        // Looks up a text asset named food in any Resources folder; if none exists, Load returns
        // null and reading its text throws.
        var foodData = Resources.Load<TextAsset>("food");
        var dataJsonObject = new JSONObject(foodData.text);
        // One FoodInfo is built per element of the root array, in file order, so list order
        // follows the data file.
        foreach (JSONObject recordJsonObject in dataJsonObject.list)
        {
            // Required fields are read with no presence check, so each food record needs id,
            // iconSource, displayName, foodEffect, healthEffect and cost. The integer reads are
            // cast to int.
            string id = recordJsonObject.GetField("id").str;
            string iconSource = recordJsonObject.GetField("iconSource").str;
            string displayName = recordJsonObject.GetField("displayName").str;
            int foodEffect = (int)recordJsonObject.GetField("foodEffect").i;
            int healthEffect = (int)recordJsonObject.GetField("healthEffect").i;
            // Cost is read as a float, so a value such as 12.5 keeps its fraction.
            float cost = recordJsonObject.GetField("cost").f;
            
            var foodInfo = new FoodInfo(id, iconSource, displayName, foodEffect, healthEffect, cost);
            _foodInfoList.Add(foodInfo);
        }
    }
    
    private static void LoadHealthData()
    {
        // Same pattern as the food loader, but health records carry only a health effect and no
        // food effect.
        _healthInfoList = new List<HealthInfo>();
        
        var healthData = Resources.Load<TextAsset>("health");
        var dataJsonObject = new JSONObject(healthData.text);
        
        foreach (JSONObject recordJsonObject in dataJsonObject.list)
        {
            string id = recordJsonObject.GetField("id").str;
            string iconSource = recordJsonObject.GetField("iconSource").str;
            string displayName = recordJsonObject.GetField("displayName").str;
            int healthEffect = (int)recordJsonObject.GetField("healthEffect").i;
            float cost = recordJsonObject.GetField("cost").f;
            
            var healthInfo = new HealthInfo(id, iconSource, displayName, healthEffect, cost);
            _healthInfoList.Add(healthInfo);
        }
    }
    
    private static void LoadEducationData()
    {
        // Education records carry just id, icon, display name and cost.
        _educationInfoList = new List<EducationInfo>();
        
        // The non-generic Resources.Load with a type filter and a cast returns the same asset as
        // the generic form used in the food and health loaders.
        var educationData = (TextAsset) Resources.Load("education", typeof(TextAsset));
        var dataJsonObject = new JSONObject(educationData.text);
        
        foreach (JSONObject recordJsonObject in dataJsonObject.list)
        {
            string id = recordJsonObject.GetField("id").str;
            string iconSource = recordJsonObject.GetField("iconSource").str;
            string displayName = recordJsonObject.GetField("displayName").str;
            float cost = recordJsonObject.GetField("cost").f;
            
            var educationInfo = new EducationInfo(id, iconSource, displayName, cost);
            _educationInfoList.Add(educationInfo);
        }
    }

    
    private static void LoadAccomodationData()
    {
        _accomodationInfoList = new List<AccomodationInfo>();
        
        var accommodationData = (TextAsset)Resources.Load("accomodation", typeof(TextAsset));
        var dataJsonObject = new JSONObject(accommodationData.text);
        
        foreach (JSONObject recordJsonObject in dataJsonObject.list)
        {
            string id = recordJsonObject.GetField("id").str;
            // Level is the integer rank of the accommodation.
            int level = (int) recordJsonObject.GetField("level").i;
            string iconSource = recordJsonObject.GetField("iconSource").str;
            string displayName = recordJsonObject.GetField("displayName").str;
            float cost = recordJsonObject.GetField("cost").f;

            // The string is matched case-sensitively: buy maps to Buy and rent maps to Rent. Any
            // other text, such as Rent or lease, keeps the Buy default set on the next line.
            string contractType = recordJsonObject.GetField("contractType").str;
            AccomodationInfo.ContractTypeEnum contractTypeEnum = AccomodationInfo.ContractTypeEnum.Buy;
            if (contractType.Equals("buy"))
            {
                contractTypeEnum = AccomodationInfo.ContractTypeEnum.Buy;
            }
            else if (contractType.Equals("rent"))
            {
                contractTypeEnum = AccomodationInfo.ContractTypeEnum.Rent;
            }
            
            var accomodationInfo = new AccomodationInfo(id, level, iconSource, displayName, contractTypeEnum, cost);
            _accomodationInfoList.Add(accomodationInfo);
        }
    }
    
    private static void LoadJobData()
    {
        _jobInfoList = new List<JobInfo>();
        
        var jobData = (TextAsset)Resources.Load("job", typeof(TextAsset));
        var dataJsonObject = new JSONObject(jobData.text);
        
        foreach (JSONObject recordJsonObject in dataJsonObject.list)
        {
            string id = recordJsonObject.GetField("id").str;
            string achievementId = recordJsonObject.GetField("achievementId").str;
            string iconSource = recordJsonObject.GetField("iconSource").str;
            string displayName = recordJsonObject.GetField("displayName").str;
            float salary = recordJsonObject.GetField("salary").f;
            // healthEffect and foodEffect are optional per job: HasField checks whether they are
            // present, and a missing field gives 0.
            int healthEffect = recordJsonObject.HasField("healthEffect") ? (int)recordJsonObject.GetField("healthEffect").i : 0;
            int foodEffect = recordJsonObject.HasField("foodEffect") ? (int)recordJsonObject.GetField("foodEffect").i : 0;
            
            var educationRequirements = new List<string>();
            // Requirement arrays are optional. A missing field skips the loop and leaves an empty
            // list, never null. Otherwise, each element's string value is added in array order.
            var educationRequirementsJsonObject = recordJsonObject.GetField("educationRequirements");
            if (educationRequirementsJsonObject != null)
            {
                foreach (JSONObject requirementJsonObject in educationRequirementsJsonObject.list)
                {
                    educationRequirements.Add(requirementJsonObject.str);
                }
            }
            
            var transportRequirements = new List<string>();
            var transportRequirementsJsonObject = recordJsonObject.GetField("transportRequirements");
            if (transportRequirementsJsonObject != null)
            {
                foreach (JSONObject requirementJsonObject in transportRequirementsJsonObject.list)
                {
                    transportRequirements.Add(requirementJsonObject.str);
                }
            }
            
            // Read without a HasField check, unlike the effects above, so every job record must
            // carry minimumAccomodationLevel.
            int minimumAccomodationLevel = (int)recordJsonObject.GetField("minimumAccomodationLevel").i;
            
            // The two requirement lists are handed over as built and become the JobInfo's own
            // lists.
            var jobInfo = new JobInfo(id, achievementId, iconSource, displayName, salary, educationRequirements, transportRequirements, minimumAccomodationLevel, healthEffect, foodEffect);
            _jobInfoList.Add(jobInfo);
        }
    }

    private static void LoadTransportData()
    {
        // Transport records have the same shape as education records plus an optional list of
        // education requirements.
        _transportInfoList = new List<TransportInfo>();
        
        var transportData = (TextAsset)Resources.Load("transport", typeof(TextAsset));
        var dataJsonObject = new JSONObject(transportData.text);
        
        foreach (JSONObject recordJsonObject in dataJsonObject.list)
        {
            string id = recordJsonObject.GetField("id").str;
            string iconSource = recordJsonObject.GetField("iconSource").str;
            string displayName = recordJsonObject.GetField("displayName").str;
            float cost = recordJsonObject.GetField("cost").f;
            
            var educationRequirements = new List<string>();
            // Parsed the same way as in the job loader: absent means an empty list.
            var educationRequirementsJsonObject = recordJsonObject.GetField("educationRequirements");
            if (educationRequirementsJsonObject != null)
            {
                foreach (JSONObject requirementJsonObject in educationRequirementsJsonObject.list)
                {
                    educationRequirements.Add(requirementJsonObject.str);
                }
            }

            var transportInfo = new TransportInfo(id, iconSource, displayName, cost, educationRequirements);
            _transportInfoList.Add(transportInfo);
        }
    }
    #endregion
    
    /// <summary>
    /// Data for one health record; all values are set once in the constructor.
    /// </summary>
    public class HealthInfo
    {
        public HealthInfo(string id, string iconSource, string displayName, int healthEffect, float cost)
        {
            Id = id;
            IconSource = iconSource;
            DisplayName = displayName;
            HealthEffect = healthEffect;
            Cost = cost;
        }
        
        public string Id { get; private set; }
        public string IconSource { get; private set; }
        public string DisplayName { get; private set; }
        public int HealthEffect { get; private set; }
        public float Cost { get; private set; }
    }
    
    /// <summary>
    /// Data for one food record, with effects on both the food and the health level.
    /// </summary>
    public class FoodInfo
    {
        public FoodInfo(string id, string iconSource, string displayName, int foodEffect, int healthEffect, float cost)
        {
            Id = id;
            IconSource = iconSource;
            DisplayName = displayName;
            FoodEffect = foodEffect;
            HealthEffect = healthEffect;
            Cost = cost;
        }
        
        public string Id { get; private set; }
        public string IconSource { get; private set; }
        public string DisplayName { get; private set; }
        public int FoodEffect { get; private set; }
        public int HealthEffect { get; private set; }
        public float Cost { get; private set; }
    }
    
    public class EducationInfo
    {
        public EducationInfo(string id, string iconSource, string displayName, float cost)
        {
            Id = id;
            IconSource = iconSource;
            DisplayName = displayName;
            Cost = cost;
        }
        
        public string Id { get; private set; }
        public string IconSource { get; private set; }
        public string DisplayName { get; private set; }
        public float Cost { get; private set; }
    }
    
    public class AccomodationInfo
    {
        /// <summary>
        /// Buy is the first member and also the loader's fallback for contract strings it does not
        /// recognise.
        /// </summary>
        public enum ContractTypeEnum { Buy, Rent }
        
        public AccomodationInfo(string id, int level, string iconSource, string displayName, ContractTypeEnum contractType, float cost)
        {
            Id = id;
            Level = level;
            IconSource = iconSource;
            DisplayName = displayName;
            ContractType = contractType;
            Cost = cost;
        }

        public string Id { get; private set; }
        public int Level { get; private set; }
        public string IconSource { get; private set; }
        public string DisplayName { get; private set; }
        public ContractTypeEnum ContractType { get; private set; }
        public float Cost { get; private set; }
    }

    /// <summary>
    /// Data for one job: salary, integer food and health effects that default to 0, and
    /// requirements on education, transport and accommodation level.
    /// </summary>
    public class JobInfo
    {
        public JobInfo(
            string id,
            string achievementId,
            string iconSource,
            string displayName,
            float salary,
            List<string> educationRequirements,
            List<string> transportRequirements,
            int minimumAccomodationLevel,
            int healthEffect,
            int foodEffect)
        {
            Id = id;
            AchievementId = achievementId;
            IconSource = iconSource;
            DisplayName = displayName;
            Salary = salary;
            // The requirement lists are stored by reference. Their contents can still be changed
            // through the getters, even though the property setters are private.
            EducationRequirements = educationRequirements;
            TransportRequirements = transportRequirements;
            MinimumAccomodationLevel = minimumAccomodationLevel;
            HealthEffect = healthEffect;
            FoodEffect = foodEffect;
        }
        
        public string Id { get; private set; }
        public string AchievementId { get; private set; }
        public string IconSource { get; private set; }
        public string DisplayName { get; private set; }
        public float Salary { get; private set; }
        public List<string> EducationRequirements { get; private set; }
        public List<string> TransportRequirements { get; private set; }
        public int MinimumAccomodationLevel { get; private set; }
        public int HealthEffect { get; private set; }
        public int FoodEffect { get; private set; }
    }

    /// <summary>
    /// Data for one transport record; EducationRequirements holds plain strings read from the data,
    /// empty when the record has none.
    /// </summary>
    public class TransportInfo
    {
        public TransportInfo(string id, string iconSource, string displayName, float cost, List<string> educationRequirements)
        {
            Id = id;
            IconSource = iconSource;
            DisplayName = displayName;
            Cost = cost;
            EducationRequirements = educationRequirements;
        }
        
        public string Id { get; private set; }
        public string IconSource { get; private set; }
        public string DisplayName { get; private set; }
        public float Cost { get; private set; }
        public List<string> EducationRequirements { get; private set; }
    }
}
