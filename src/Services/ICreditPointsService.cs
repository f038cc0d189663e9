/*
 * Declares the contract for an integer credit points goal and for creating, fetching, storing and
 * deleting credit point entries.
 */
using Semesterplaner.Core.Models;
using System.Collections.Generic;

namespace Semesterplaner.Core.Services {

    /// <summary>
    /// Interface of the CreditPointsService
    /// </summary>
    public interface ICreditPointsService {
        int GetGoal();
        void SetGoal(int creditPointsGoal);

        CreditPoints CreateEntry();
        CreditPoints GetEntry(string id);
        IEnumerable<CreditPoints> GetEntries();
        /// <summary>
        /// Overall score across the entries, returned as a decimal rather than an int.
        /// </summary>
        decimal GetOverallScore();
        void StoreEntry(CreditPoints entry);
        void DeleteEntry(CreditPoints entry);
        void DeleteAllEntries();
    }
}
