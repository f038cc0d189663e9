/*
 * Lets the user pick a color and reports each pick through the MvvmCross messenger as a
 * ColorChangedMessage carrying the color's Id. EditTimeTableEntryViewModel applies that Id to its
 * entry. Init preselects the given color without publishing anything.
 */
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Semesterplaner.Core.Messages;
using Semesterplaner.Core.Models;
using Semesterplaner.Core.Services;

namespace Semesterplaner.Core.ViewModels
{
    public sealed class ChooseColorViewModel : ClosableViewModel
    {
        #region private fields

        private readonly IColorService _colorService;
        private readonly IMvxMessenger _messenger;

        private Color _selectedColor;

        #endregion

        public ChooseColorViewModel(IColorService colorService, IMvxMessenger messenger)
        {
            _colorService = colorService;
            _messenger = messenger;
        }

        #region public properties

        public Color SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                _selectedColor = value;
                // The message is published on every assignment, before the property change is
                // raised, even when the same color is picked again.
                _messenger.Publish(new ColorChangedMessage(this, _selectedColor.Id));
                RaisePropertyChanged(() => SelectedColor);
            }
        }

        public IList<Color> Colors
        {
            get { return _colorService.GetColors(); }
        }

        #endregion

        #region public methods

        public void Init(uint colorId)
        {
            // Single throws unless exactly one color has this Id.
            _selectedColor = Colors.Where(color => color.Id == colorId).Single();
        }

        #endregion
    }
}
