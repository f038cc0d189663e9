using Semesterplaner.Core.Models;
using System.Collections.Generic;

namespace Semesterplaner.Core.Services 
{
    /// <summary>
    /// Interface of the ColorService
    /// </summary>
    public interface IColorService
    {

        /// <summary>
        /// Gets all possible colors
        /// </summary>
        IList<Color> GetColors();

        /// <summary>
        /// Gets a specific color by id
        /// </summary>
        /// <param name="colorId">The id of the requested color</param>
        Color GetColor(uint colorId);
    }
}
