    /*
     * Declares an empty Unity component plus plain data types for describing an ad request: ad
     * space and publisher IDs, reload settings, ad type and size, user demographic targeting,
     * location and a COPPA flag. Nothing in this code links the types together or reads the
     * settings; they only hold values for other code.
     */
    using UnityEngine;
    
    /// <summary>
    /// A MonoBehaviour with no members, so attaching it to a GameObject adds no behaviour of its
    /// own.
    /// </summary>
    public class iSomaUnity : MonoBehaviour
    {
    }
    
    /// <summary>
    /// Each size has an explicit integer from 0 to 10, so its numeric value stays fixed even if
    /// members are reordered.
    /// </summary>
    public enum SOMAAdDimension
    {
    	SOMAAdDimensionDefault = 0,
    	SOMAAdDimensionXXLARGE = 1,
    	SOMAAdDimensionXLARGE = 2,
    	SOMAAdDimensionMMA = 3,
    	SOMAAdDimensionMedRect = 4,
    	SOMAAdDimensionLeader = 5,
    	SOMAAdDimensionSky = 6,
    	SOMAAdDimensionInterstitialLandscapePhone = 7,
    	SOMAAdDimensionInterstitialPortraitPhone = 8,
    	SOMAAdDimensionInterstitialLandscapePad = 9,
    	SOMAAdDimensionInterstitialPortraitPad = 10
    };
    /// <summary>
    /// As a value type, assigning or passing this struct makes an independent copy. A default
    /// instance has zero IDs and interval, false flags, null strings, SOMAAdTypeAll,
    /// SOMAAdDimensionDefault, and every user enum set to its Unknown member.
    /// </summary>
    public struct SOMAAdSettings
    {
        public int adspaceId;
        public int publisherId;
        public int autoReloadInterval;
        public bool autoReloadEnabled;
        public bool dimensionStrict;
        public string keywords;
        public string searchQuery;
        public SOMAAdType type;
        public SOMAAdDimension dimenstion;
        public int age;
        public SOMAUserGender userGender;
        public SOMAUserYearlyIncome yearlyIncome;
        public SOMAUserEthnicity ethnicity;
        public SOMAUserEducation education;
        public SOMAUserGenderInterest interestedIn;
        public SOMAUserMaritalStatus maritalStatus;
        public string country;
        public string countryCode;
        public string region;
        public string city;
        public string zip;
        public bool coppaEnabled;
    }
    /// <summary>
    /// Members here and in the enums below take implicit values starting at 0 in declaration order,
    /// so inserting or reordering a member changes the integer each name maps to.
    /// </summary>
    public enum SOMAAdType
    {
    	SOMAAdTypeAll,
    	SOMAAdTypeText,
    	SOMAAdTypeImage,
    	SOMAAdTypeVideo,
    	SOMAAdTypeRichMedia
    };
    public enum SOMAUserEducation
    {
    	SOMAUserEducationUnknown,
    	SOMAUserEducationLessThanSecondary,
    	SOMAUserEducationSecondary,
    	SOMAUserEducationUniversity,
    	SOMAUserEducationAdvanced
    };
    public enum SOMAUserEthnicity
    {
    	SOMAUserEthnicityUnknown,
    	SOMAUserEthnicityWhite,
    	SOMAUserEthnicityMiddleEastern,
    	SOMAUserEthnicityBlack,
    	SOMAUserEthnicityLatino,
    	SOMAUserEthnicitySouthAsian,
    	SOMAUserEthnicityOriental,
    	SOMAUserEthnicityOther
    };
    public enum SOMAUserGender
    {
    	SOMAUserGenderUnknown,
    	SOMAUserGenderMale,
    	SOMAUserGenderFemale
    };
    public enum SOMAUserGenderInterest
    {
    	SOMAUserGenderInterestUnknown,
    	SOMAUserGenderInterestBoth,
    	SOMAUserGenderInterestMale,
    	SOMAUserGenderInterestFemale
    };
    public enum SOMAUserMaritalStatus
    {
    	SOMAUserMaritalStatusUnknown,
    	SOMAUserMaritalStatusSingle,
    	SOMAUserMaritalStatusMarried,
    	SOMAUserMaritalStatusDivorced
    };
    public enum SOMAUserYearlyIncome
    {
    	SOMAUserYearlyIncomeUnknown,
    	SOMAUserYearlyIncomeLessThan15K,
    	SOMAUserYearlyIncome15to24K,
    	SOMAUserYearlyIncome25to39K,
    	SOMAUserYearlyIncome40to59K,
    	SOMAUserYearlyIncome60to74K,
    	SOMAUserYearlyIncome75to99K,
    	SOMAUserYearlyIncome100kPlus
    };
