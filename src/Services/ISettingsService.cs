namespace Semesterplaner.Core.Services {

    /// <summary>
    /// Interface of the SettingsService
    /// </summary>
    public interface ISettingsService {
        /// <summary>
        /// The credit points goal is held as a setting and is an int.
        /// </summary>
        int GetCreditPointsGoal();
        void SetCreditPointsGoal(int creditPointsGoal);
    }
}
