using System;
using System.Collections;
using System.Drawing;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        internal sealed partial class LicenseData
        {
            public bool IsCompact;
            public bool IsLoaded;
            public bool ShowTitle;
            public bool IsReadOnly;
            public bool AllowResize;
            public string FontFamily;
            public string Folder;
            public string Header;
            public string Subtitle;
            public bool IsVisible;
            public string Caption;
            public bool IsMuted;
            public bool IsLocked;
            public bool IsShared;
            public bool IsFavorite;
            public bool IsHidden;
            public bool ShowIcons;
            public bool ShowGrid;
            public bool SnapToGrid;
            public bool ShowHints;
            public bool AutoSave;
            public bool ShowStatusBar;
            public bool EnableSounds;
            public bool EnableNotifications;
            public bool IsDirty;
            public bool AllowDrag;
            public bool ShowToolbar;
            public bool UseDarkTheme;
            public bool WrapText;
            public bool ConfirmOnExit;
            public bool ShowLineNumbers;
            public bool IsExpanded;
            public bool IsSelected;
            public bool IsChecked;
            public bool HighlightErrors;
            public int RetryCount;
            public bool UseCompression;
            public bool IsActive;
            public string Domain;
            public string Tooltip;
            public string ConnectionString;
            public bool IsExternal;
            public bool IsRequired;
            public bool IsAutoStart;
            public bool IsTemporary;
            public bool IsSystem;
            public bool IsInitialized;
            public bool IsFixed;
            public bool IsReserved;
            internal ChecksumBuilder KeyStore;
            public string Title;
            public string Name2;
            public string Code;
            public string Owner;
            public string Prefix;
            public string Suffix;
            public string Author;
            public string Email;
            public bool IsValid;
            public bool IsOpen;
            public bool IsLinked;
            public bool IsFirstRun;
            public bool IsSynced;
            public bool IsCompleted;
            public bool IsArchived;
            public DateTime CreatedAt;
            public string Url;
            public bool IsBusy;
            public bool IsEnabled;
            public bool IsPerpetual;
            public bool IsPaused;
            public bool IsStarted;
            public bool IsStopped;
            public bool IsFailed;
            public int MaxRetries;
            public int SelectedIndex;
            public bool IsWide;
            public LicenseTypes.LicenseKind Alignment;
            public int PageSize;
            public int Margin;
            public int Columns;
            public int GraceDays;
            public bool IsSticky;
            public string Region;
            public string Language;
            public bool IsPrimary;
            public bool IsSecure;
            public bool IsVerified;
            public string Category;
            public string Mode;
            public string Theme;
            public string Icon;
            public string Font;
            public string Locale;
            public Color PrimaryColor;
            public Color SecondaryColor;
            public bool IsOffline;
            public bool HasExtraData;
            public byte[] ExtraData;
            public bool IsGrouped;
            public bool IsCollapsed;
            public EncryptionState Blob;
            public string OwnerName;
            public bool SAYZA6bSnS;
            public DateTime ExpiryDate;
            public bool IsMultiUser;
            public LicenseTypes.LicenseKind Kind;
            public int Version;
            public Hashtable Lookup;
            public bool IsImported;
            internal byte[] Checksum;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public LicenseData()
            {
                // Runs first, so every default assigned below overrides anything RunInitializers
                // sets on the same fields.
                RunInitializers();
                IsLoaded = true;
                IsReadOnly = true;
                FontFamily = "";
                Folder = "";
                Header = "";
                Subtitle = "";
                IsVisible = true;
                Caption = "";
                IsFavorite = true;
                ShowIcons = true;
                SnapToGrid = true;
                ShowToolbar = true;
                UseDarkTheme = true;
                IsChecked = true;
                // RetryCount and MaxRetries are set independently here: 9 and 5.
                RetryCount = 9;
                IsActive = true;
                Domain = "";
                Tooltip = "";
                // Several text defaults come from a string table by numeric id instead of
                // literals.
                ConnectionString = (string)LookupString(3430);
                IsInitialized = true;
                IsFixed = true;
                IsReserved = true;
                KeyStore = new ChecksumBuilder();
                Title = "";
                Name2 = "";
                Code = "";
                Owner = "";
                Prefix = "";
                Suffix = "";
                Author = (string)LookupString(3552);
                Email = (string)LookupString(3656);
                IsValid = true;
                IsOpen = true;
                IsFirstRun = true;
                IsSynced = true;
                IsCompleted = true;
                CreatedAt = GetCurrentTime();
                Url = "";
                IsPerpetual = true;
                IsPaused = true;
                IsStarted = true;
                MaxRetries = 5;
                // -1 marks that nothing is selected. Valid indices start at 0.
                SelectedIndex = -1;
                PageSize = 14;
                Margin = 10;
                Columns = 10;
                GraceDays = 5;
                IsSticky = true;
                Region = (string)LookupString(3726);
                Language = "";
                IsPrimary = true;
                IsSecure = true;
                IsVerified = true;
                Category = (string)LookupString(3752);
                Mode = (string)LookupString(3936);
                // Theme, Icon and OwnerName come from a different lookup than the other looked-up
                // texts.
                Theme = ResourceCatalog.AlgorithmFactory.PccHb0Wiv(4580);
                Icon = ResourceCatalog.AlgorithmFactory.PccHb0Wiv(4850);
                Font = (string)LookupString(5194);
                Locale = (string)LookupString(5588);
                PrimaryColor = GetDefaultColor();
                // Fixed colour with red 157, green 211, blue 252 and full alpha 255.
                SecondaryColor = Color.FromArgb(157, 211, 252);
                HasExtraData = true;
                // Empty arrays rather than null, so readers can use Length without a null check.
                // Checksum follows the same rule.
                ExtraData = new byte[0];
                Blob = new EncryptionState();
                OwnerName = ResourceCatalog.AlgorithmFactory.PccHb0Wiv(5762);
                // ExpiryDate starts as local time at construction, so a fresh record reads as
                // expiring now until a real date is stored.
                ExpiryDate = DateTime.Now;
                Version = 1;
                Lookup = new Hashtable();
                Checksum = new byte[0];
                // Called last, so it sees the object with every default already in place.
                CompleteInitialization(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void RefreshSelector()
            {
                // Returns quietly when there is no KeyStore or it has no algorithm, so calling
                // this on an empty record is harmless.
                if (KeyStore == null)
                    return;

                if (GetKeyAlgorithm(KeyStore) == null)
                    return;

                ClearKeyAlgorithm(GetKeyAlgorithm(KeyStore));
            }
        }
    }
}
