/*
 * Drives the avatar picker page. It keeps one container of avatar items that starts with twelve
 * built-in Dorranix entries, and it adds custom or blockchain avatars fetched from the server when
 * the user picks one of those types. Every type change goes through ChangeAvatarType, which
 * rebuilds the container from the Dorranix list and collapses every item; for non-Dorranix types
 * it also sends a GET whose callback, LoadCollectionDone, appends the fetched items and applies
 * visibility again. Gender toggles build a bitmask in _selectedGender, and SortContainer uses it
 * to show or collapse items. ShowAvatarInfo, reached with an item id, fills the detail properties,
 * and UseThisAvatar posts that choice, after which ChangeSelectedAvatarDone stores it and
 * refreshes the used marks.
 */
using RaldaVio.Backend.Avatar;
using RaldaVio.Backend.Bundle;
using RaldaVio.Core;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.Models.WebRequestClient;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AlertMessage = RaldaVio.Launcher.Models.AlertMessage;


namespace RaldaVio.Launcher.ViewModels.Pages.AvatarSelection
{
    public class AvatarSelectionViewModel : ViewModelBase
    {
        bool isSendRequest;
        public bool IsSendRequest { get=>isSendRequest;
            set
            {
                if (isSendRequest == value)
                    return;
                isSendRequest = value;
                OnPropertyChanged();
            }
        }

        string avatarName;
        public string AvatarName { get => avatarName;
            set
            {
                if (string.Equals(avatarName, value))
                    return;
                avatarName = value;
                OnPropertyChanged();
            }
        }

        string avatarDescription;
        public string AvatarDescription { get => avatarDescription; 
            set
            {
                if (string.Equals(avatarDescription, value))
                    return;
                avatarDescription = value;
                OnPropertyChanged();
            }
        }

        BitmapImage avatarPreview;
        public BitmapImage AvatarPreview { get => avatarPreview;
            set
            {
                if (Equals(avatarPreview, value))
                    return;
                avatarPreview = value;
                OnPropertyChanged();
            }
        }

        bool isDorranixAvatarSelected;
        public bool IsDorranixAvatarSelected { get => isDorranixAvatarSelected;
            set
            {
                if (isDorranixAvatarSelected == value)
                    return;
                isDorranixAvatarSelected = value;
                OnPropertyChanged();
            }
        }

        bool isCustomAvatarSelected;
        public bool IsCustomAvatarSelected { get => isCustomAvatarSelected; 
            set
            {
                if (isCustomAvatarSelected == value)
                    return;
                isCustomAvatarSelected = value;
                OnPropertyChanged();
            }
        }

        bool isBlockchainAvatarSelected;
        public bool IsBlockchainAvatarSelected
        {
            get => isBlockchainAvatarSelected;
            set
            {
                if (isBlockchainAvatarSelected == value)
                    return;
                isBlockchainAvatarSelected = value;
                OnPropertyChanged();
            }
        }

        bool isFemaleAvatarSelected;
        public bool IsFemaleAvatarSelected { get => isFemaleAvatarSelected; 
            set
            {
                if (isFemaleAvatarSelected == value)
                    return;
                isFemaleAvatarSelected = value;
                // Raising a change for SwitchAvatarGenderType makes bindings read its getter
                // again, which returns a new command instance. That command reads this checkbox
                // value to decide whether to add the FEMALE bit to the mask or drop it.
                OnPropertyChanged($"{nameof(SwitchAvatarGenderType)}");
                OnPropertyChanged();
            }
        }

        bool isMaleAvatarSelected;
        public bool IsMaleAvatarSelected { get => isMaleAvatarSelected; 
            set
            {
                if (isMaleAvatarSelected == value)
                    return;
                isMaleAvatarSelected = value;
                OnPropertyChanged($"{nameof(SwitchAvatarGenderType)}");
                OnPropertyChanged();
            }
        }

        bool isOtherAvatarSelected;
        public bool IsOtherAvatarSelected { get => isOtherAvatarSelected; 
            set
            {
                if (isOtherAvatarSelected == value)
                    return;
                isOtherAvatarSelected = value;
                OnPropertyChanged($"{nameof(SwitchAvatarGenderType)}");
                OnPropertyChanged();
            }
        }

        bool isCollectionLoaded;
        public bool IsCollectionLoaded { get=> isCollectionLoaded; 
            set
            {
                if (isCollectionLoaded == value)
                    return;
                isCollectionLoaded = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// False when the shown avatar is already the user's saved one, as set by ShowAvatarInfo
        /// and ChangeSelectedAvatarDone.
        /// </summary>
        bool isCanUseThisAvatar;
        public bool IsCanUseThisAvatar { get=>isCanUseThisAvatar; 
            set
            {
                if (isCanUseThisAvatar == value)
                    return;
                isCanUseThisAvatar = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True while a change-avatar POST is pending. UseThisAvatar returns early while it is set,
        /// and ChangeSelectedAvatarDone clears it on every status.
        /// </summary>
        bool isCanUseThisAvatarRequest;
        public bool IsCanUseThisAvatarRequest { get => isCanUseThisAvatarRequest; 
            set
            {
                if (isCanUseThisAvatarRequest == value)
                    return;
                isCanUseThisAvatarRequest = value;
                OnPropertyChanged($"{nameof(UseThisAvatar)}");
                OnPropertyChanged();
            }
        }

        ObservableCollection<AvatarItemViewModel> avatarContainer;
        public ObservableCollection<AvatarItemViewModel> AvatarContainer
        {
            get=>avatarContainer; set
            {
                if(Equals(AvatarContainer, value))
                    return;
                avatarContainer = value;
                // Raising changes for the four command properties makes bindings fetch fresh
                // command instances whenever the container is replaced, as ResetContainer does on
                // every type switch.
                OnPropertyChanged($"{nameof(PageLoaded)}");
                OnPropertyChanged($"{nameof(SwitchAvatarType)}");
                OnPropertyChanged($"{nameof(SwitchAvatarGenderType)}");
                OnPropertyChanged($"{nameof(UseThisAvatar)}");
                OnPropertyChanged();
            }
        }
        public ICommand PageLoaded
        {
            get
            {
                return new RelayCommand(res =>
                {
                    // Reads the saved avatar. With none saved, the command returns before any
                    // load, so the container and the type flags stay as they are.
                    _selectedAvatar = UserConfig.Instance.GetSelectedAvatarInfo;

                    if (_selectedAvatar == null)
                        return;

                    _selectedAvatarType = _selectedAvatar.Type;
                    switch(_selectedAvatarType)
                    {
                        case AvatarType.DORRANIX:
                            IsDorranixAvatarSelected = true;
                            break;
                        case AvatarType.CUSTOM:
                            IsCustomAvatarSelected = true;
                            break;
                        case AvatarType.BLOCKCHAIN:
                            IsBlockchainAvatarSelected = true;
                            break;
                    }
                    // The flag for the saved type is set before ChangeAvatarType runs, so the type
                    // toggle matches the saved type while its items load.
                    ChangeAvatarType();
                });
            }
        }
        public ICommand SwitchAvatarType
        {
            get
            {
                return new RelayCommand(res =>
                {
                    // Details are cleared only when the type actually changes. Choosing the
                    // current type again keeps the shown avatar but still reloads the container.
                    if ((AvatarType)res != _selectedAvatarType)
                    {
                        _selectedAvatar = null;
                        IsCanUseThisAvatar = true;
                        AvatarName = string.Empty;
                        AvatarDescription = string.Empty;
                        AvatarPreview = null;
                    }

                    _selectedAvatarType = (AvatarType)res;
                    ChangeAvatarType();
                });
            }
        }
        public ICommand SwitchAvatarGenderType
        {
            get
            {
                return new RelayCommand(res =>
                {
                    // Each case reads the matching checkbox property. When it is checked, the
                    // gender bit is ORed in; when it is unchecked, the bit is XORed, which clears
                    // a bit that an earlier check set. Example: checking FEMALE and then MALE
                    // gives FEMALE|MALE, and unchecking FEMALE leaves MALE.
                    var type = (AvatarGenderType)res;
                    switch (type)
                    {
                        case AvatarGenderType.FEMALE:
                            if (IsFemaleAvatarSelected)
                                _selectedGender |= type;
                            else
                                _selectedGender ^= type;
                            break;
                        case AvatarGenderType.MALE:
                            if (IsMaleAvatarSelected)
                                _selectedGender |= type;
                            else
                                _selectedGender ^= type;
                            break;
                        case AvatarGenderType.OTHER:
                            if (IsOtherAvatarSelected)
                                _selectedGender |= type;
                            else
                                _selectedGender ^= type;
                            break;
                        default:
                            break;
                    }
                    SortContainer();
                });
            }
        }
        public ICommand UseThisAvatar
        {
            get
            {
                return new RelayCommand(res =>
                {
                    // _selectedAvatar is null until ShowAvatarInfo sets it or PageLoaded reads a
                    // saved one, and it is null again after a type switch or a logout.
                    if (_selectedAvatar == null)
                    {
                        MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs("Please, select Avatar first", AlertMessage.MessageLevelType.EXCEPTION));
                        return;
                    }

                    // Drops repeated clicks while a change request is still pending.
                    if (IsCanUseThisAvatarRequest)
                        return;

                    IsCanUseThisAvatarRequest = true;
                    var request = new Models.WebRequestClient.CustomWebRequest();
                    // The url from GetInfo is sent as the query value and also captured by the
                    // callback below, so ChangeSelectedAvatarDone stores exactly what was sent,
                    // even if another avatar is picked meanwhile.
                    var url = _selectedAvatar.GetInfo();
                    // Query keys carry their own "?" or "&" prefix, as in ChangeAvatarType.
                    var param = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("?ModelAvatarUrl=", url),
                    };
                    var header = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("Authorization", UserConfig.Token),
                    };

                    // POST to CHANGE_SELECTED_AVATAR with the query ?ModelAvatarUrl=<url> and the
                    // user token in the Authorization header.
                    request.CreateRequest(RequestUrlType.CHANGE_SELECTED_AVATAR, WebRequestType.POST, param, header, null
                    , state => ChangeSelectedAvatarDone(state, url)
                    , null);
                });
            }
        }
        /// <summary>
        /// Applies visibility for the current type and gender mask. With no gender bits set, it
        /// only turns items of the matching type visible, relying on ChangeAvatarType having
        /// collapsed the rest, and it recomputes IsUsed from the saved avatar by id and type. With
        /// a mask, an item shows only when all of its gender bits are inside the mask and its type
        /// matches. Example: the mask FEMALE|MALE shows a MALE item and collapses an OTHER one.
        /// </summary>
        void SortContainer()
        {
            if (_selectedGender == AvatarGenderType.NONE)
            {
                var info = UserConfig.Instance.GetSelectedAvatarInfo;
                foreach (var item in AvatarContainer)
                {
                    if (info != null && item.GetId == info.Id && item.GetAvatarType == info.Type)
                        item.IsUsed = true;
                    else
                        item.IsUsed = false;

                    if (item.GetAvatarType == _selectedAvatarType)
                        item.IsEnable = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                foreach (var item in AvatarContainer)
                {
                    if ((_selectedGender & item.GetGenderType) == item.GetGenderType && item.GetAvatarType == _selectedAvatarType)
                        item.IsEnable = System.Windows.Visibility.Visible;
                    else
                        item.IsEnable = System.Windows.Visibility.Collapsed;

                    
                }
            }
        }
        /// <summary>
        /// Builds the Dorranix list and the container first, then sets the default detail text and
        /// flags, with Dorranix checked and no gender filter.
        /// </summary>
        public AvatarSelectionViewModel()
        {
            // This container is replaced at once by ResetContainer inside GenerateDorranixAvatars.
            AvatarContainer = new ObservableCollection<AvatarItemViewModel>();
            GenerateDorranixAvatars();
            AvatarName = "Avatar Name";
            AvatarDescription = "Avatar Desription";
            IsCanUseThisAvatar = true;
            IsCanUseThisAvatarRequest = false;
            IsCollectionLoaded = true;
            IsDorranixAvatarSelected = true;
            _selectedGender = AvatarGenderType.NONE;
        }
        /// <summary>
        /// Resets the container to the Dorranix items and collapses them all. For DORRANIX it shows
        /// them at once; for other types it clears the gender filter and fetches that type's list.
        /// IsCollectionLoaded is false only while a custom or blockchain fetch is pending, until
        /// LoadCollectionDone sets it back.
        /// </summary>
        void ChangeAvatarType()
        {
            ResetContainer();

            foreach (var item in AvatarContainer)
            {
                item.IsEnable = System.Windows.Visibility.Collapsed;
            }
            IsCollectionLoaded = _selectedAvatarType == AvatarType.DORRANIX;
            if (_selectedAvatarType == AvatarType.DORRANIX)
            {
                ClearSort();
                return;
            }
            // The gender flags are cleared here without SortContainer, since the items stay
            // collapsed until LoadCollectionDone calls ClearSort.
            _selectedGender = AvatarGenderType.NONE;
            IsFemaleAvatarSelected = false;
            IsMaleAvatarSelected = false;
            IsOtherAvatarSelected = false;
            
            var request = new Models.WebRequestClient.CustomWebRequest();
            // CUSTOM asks for asset bundles by type with the query ?isPublic=false&type=<AVATAR as
            // int>. BLOCKCHAIN uses its own list url with no query.
            var requestUrl = _selectedAvatarType == AvatarType.CUSTOM ? RequestUrlType.ASSET_BUNDLE_BY_TYPE : RequestUrlType.ASSET_BUNDLE_ALL_BLOCKCHAIN;
            var param = new List<KeyValuePair<string, string>>();

            if (_selectedAvatarType == AvatarType.CUSTOM)
            {
                param.Add(new KeyValuePair<string, string>("?isPublic=", "false"));
                param.Add(new KeyValuePair<string, string>("&type=", ((int)BundleObjectType.AVATAR).ToString()));
            }

            var header = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Authorization", UserConfig.Token),
            };

            request.CreateRequest(requestUrl, WebRequestType.GET, param, header, null
            , LoadCollectionDone
            , null
            );
        }

        void LoadCollectionDone(RequestState obj)
        {
            // Set on every outcome so the loading state always ends. On error, the items stay
            // collapsed as ChangeAvatarType left them.
            IsCollectionLoaded = true;
            switch (obj.Status)
            {
                case ResponseStatus.SUCCESS:
                    // A null or empty list adds nothing. ClearSort still runs, and since the
                    // Dorranix items do not match a custom or blockchain type, they stay
                    // collapsed.
                    var bundle = obj.GetSuccessObj<List<BundleInfoDTO>>();
                    if(bundle != null && bundle.Count > 0)
                    {
                        foreach (var item in bundle)
                        {
                            // Skips any id already fetched into the container, and any bundle that
                            // is not an avatar.
                            if (IsHaveItem(item.Id))
                                continue;
                            if (item.ContentType != BundleObjectType.AVATAR)
                                continue;
                            var info = new AvatarInfo(item);
                            var data = new AvatarItemViewModel();
                            data.Init(info, this);
                            AvatarContainer.Add(data);
                        }
                    }
                    ClearSort();
                    break;
                case ResponseStatus.ERROR:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs($"Can`t download Avatars\n{obj.Error.GetMessage()}", AlertMessage.MessageLevelType.ERROR));
                    Debugger.Log($"Can`t download avatars! : {obj.Error.GetLogMessage()}");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Dorranix items are excluded from the match, so a fetched bundle whose id equals a
        /// built-in id from 0 to 11 is still added. Scans the container linearly.
        /// </summary>
        bool IsHaveItem(int id)
        {
            if (AvatarContainer == null || AvatarContainer.Count <= 0)
                return false;

            foreach (var item in AvatarContainer)
            {
                if (item.GetId == id && item.GetAvatarType != AvatarType.DORRANIX)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Clears the pending flag first, on every status, so UseThisAvatar can send again.
        /// </summary>
        public void ChangeSelectedAvatarDone(RequestState obj, string url)
        {
            IsCanUseThisAvatarRequest = false;
            switch (obj.Status)
            {
                case ResponseStatus.SUCCESS:
                    UserConfig.Instance.SetModelAvatarUrl = url;
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs("Avatar has been changed", AlertMessage.MessageLevelType.SUCCESS));
                    // After the url is stored, the saved info is read back, and only the item
                    // matching it by id and type is marked as used.
                    var info = UserConfig.Instance.GetSelectedAvatarInfo;
                    MainWindowViewModel.Instance?.LoadSelectedAvatarPreview();
                    foreach (var item in AvatarContainer)
                    {
                        if (info != null && item.GetId == info.Id && item.GetAvatarType == info.Type)
                            item.IsUsed = true;
                        else
                            item.IsUsed = false;
                    }
                    // The use button stays enabled unless the saved avatar equals the one
                    // currently shown. With nothing shown, _selectedAvatar?.Id is null, so the id
                    // comparison gives true.
                    IsCanUseThisAvatar = info == null || info.Id != _selectedAvatar?.Id || info.Type != _selectedAvatar.Type;
                    break;
                case ResponseStatus.ERROR:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs($"Can`t change Avatar\n{obj.Error.GetMessage()}", AlertMessage.MessageLevelType.ERROR));
                    Debugger.Log($"Can`t change avatar! : {obj.Error.GetLogMessage()}");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Drops every gender bit and unchecks all three boxes before sorting, so the mask and the
        /// checkboxes agree. Each setter raises its notice only when the value changes.
        /// </summary>
        void ClearSort()
        {
            _selectedGender = AvatarGenderType.NONE;
            IsFemaleAvatarSelected = false;
            IsMaleAvatarSelected = false;
            IsOtherAvatarSelected = false;
            SortContainer();
        }
        /// <summary>
        /// Matches by id only. Every item whose id differs is deselected, and the matching one
        /// becomes _selectedAvatar and fills the name, description and preview. The use button is
        /// disabled when that item equals the saved avatar by both id and type.
        /// </summary>
        public void ShowAvatarInfo(int avatarId)
        {
            foreach (var item in AvatarContainer)
            {
                if (item.GetId != avatarId)
                {
                    item.IsSelected = false;
                    continue;
                }

                _selectedAvatar = item.Info;

                var current = UserConfig.Instance.GetSelectedAvatarInfo;
                if (current != null && current.Id == avatarId && current.Type == item.GetAvatarType)
                {
                    IsCanUseThisAvatar = false;
                }
                else
                    IsCanUseThisAvatar = true;

                AvatarName = item.GetAvatarName;
                AvatarDescription = item.GetAvatarDescription;
                AvatarPreview = item.AvatarPreview;
            }
        }
        /// <summary>
        /// Creates twelve built-in entries with ids 0 to 11. Because i greater than 5 gives FEMALE,
        /// ids 0 to 5 are MALE and 6 to 11 are FEMALE. Each call appends twelve more entries to an
        /// existing list.
        /// </summary>
        void GenerateDorranixAvatars()
        {
            if (_dorranixAvatars == null)
                _dorranixAvatars = new ObservableCollection<AvatarItemViewModel>();

            for (int i = 0; i < 12; i++)
            {
                var gender = i>5 ? AvatarGenderType.FEMALE : AvatarGenderType.MALE;
                var info = new AvatarInfo()
                {
                    Id = i,
                    Type = AvatarType.DORRANIX,
                    UserId = string.Empty,
                    Gender = gender,
                    Name = "Dorranix Avatar",
                    Description = "Dorranix Avatar"
                };
                var data = new AvatarItemViewModel();
                data.Init(info, this);
                _dorranixAvatars.Add(data);
            }
            ResetContainer();
        }
        void ResetContainer()
        {
            // Clear only empties the old container. The new one below is a copy, since the
            // ObservableCollection constructor copies the items, so _dorranixAvatars is left
            // intact.
            if (AvatarContainer!=null)
                AvatarContainer.Clear();

            foreach (var item in _dorranixAvatars)
            {
                // These Dorranix instances are shared by every container built from the list, so a
                // selection would otherwise carry over into the next container.
                item.IsSelected = false;
            }
            AvatarContainer = new ObservableCollection<AvatarItemViewModel>(_dorranixAvatars);
        }

        

        /// <summary>
        /// Returns the page to its constructor state: Dorranix type, no picked avatar and the
        /// default text. ResetContainer and ClearSort then make the Dorranix items visible again,
        /// with IsUsed recomputed from whatever saved avatar UserConfig still reports.
        /// </summary>
        public override void UserLogOut()
        {
            _selectedAvatarType = AvatarType.DORRANIX;
            IsDorranixAvatarSelected = true;
            IsCustomAvatarSelected = false;
            IsBlockchainAvatarSelected = false;
            _selectedAvatar = null;
            IsCanUseThisAvatar = true;
            AvatarPreview = null;
            AvatarName = "Avatar Name";
            AvatarDescription = "Avatar Desription";
            ResetContainer();
            ClearSort();
        }

        /// <summary>
        /// Built once and copied into each new container. The item instances themselves keep their
        /// state across type switches.
        /// </summary>
        ObservableCollection<AvatarItemViewModel> _dorranixAvatars;
        /// <summary>
        /// Gender filter bitmask built by SwitchAvatarGenderType. NONE means no filter is applied.
        /// </summary>
        AvatarGenderType _selectedGender;
        AvatarType _selectedAvatarType;
        /// <summary>
        /// The avatar whose details are shown and which UseThisAvatar would post. Null when none is
        /// picked.
        /// </summary>
        AvatarInfo _selectedAvatar;
    }
}
