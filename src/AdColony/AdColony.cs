using System;
using System.Runtime.InteropServices;
namespace AdColony
{


	/// <summary> 
	/// The AdColony Education Level type enum.
	/// </summary>
	public enum AdMetadataEducationLevelType
	{
		/// <summary>
		/// Unknown is zero, so an unset education level reads as Unknown.
		/// </summary>
		Unknown,
		GradeSchool,
		SomeHighSchool,
		HighSchool,
		SomeCollege,
		AssociateDegree,
		BachelorDegree,
		GraduateDegree
	};

	/// <summary> 
	/// The AdColony Gender type enum.
	/// </summary>
	public enum AdMetadataGenderType
	{
		Unknown,
		Male,
		Female
	};

	/// <summary>
	/// The AdColony Marital Status Type enum
	/// </summary>
	public enum AdMetadataMaritalStatusType {
		Unknown,
		Single,
		Married
	}

	/// <summary> 
	/// The AdColony Orientation Type.
	/// </summary>
	public enum AdOrientationType
	{
		/// <summary>
		/// Portrait is zero and thus the default orientation value.
		/// </summary>
		AdColonyOrientationPortrait,
		AdColonyOrientationLandscape,
		AdColonyOrientationAll
	};

	/// <summary> 
	/// The AdColony Zone Type enum.
	/// </summary>
	public enum AdZoneType {
		/// <summary>
		/// Interstitial is zero, the default zone type for unset fields.
		/// </summary>
		AdColonyZoneTypeInterstitial,
		AdColonyZoneTypeBanner,
		AdColonyZoneTypeNative
	};

	/// <summary>
	/// The AdColony Initial In-App Engagement Type enum
	/// </summary>
	public enum AdsIAPEngagementType {
		AdColonyIAPEngagementEndCard,
		AdColonyIAPEngagementOverlay
	}

}
