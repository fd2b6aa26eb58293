/*
 * Fills the license object's settings from three sections of a protected store obtained from an
 * EncryptionState. LoadLicense fetches each section with GetSection, then reads entries by numeric
 * key through LookupString or ResourceLookup.ResourceTable.GetString and converts them with
 * bool.Parse, ToBoolean, ToInt32, casts or date slicing. Most reads are wrapped so that a missing
 * or unreadable entry falls back to a fixed default or leaves the property as it was. A smaller
 * set of reads is unguarded, so their failure ends the load with an exception after earlier
 * properties have already been set. Some properties depend on ones read before them: IsSecure,
 * IsVerified and IsPrimary fall back to IsSynced, and Font falls back to Icon.
 */
using System;

namespace App.Security
{
    internal sealed partial class CacheStore
    {
        internal sealed partial class LicenseData
        {
            /// <summary>
            /// NoInlining stops the JIT from inlining LoadLicense into its callers, so it runs as a
            /// separate method and shows as its own frame in stack traces.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadLicense(EncryptionState e) {
                // Every section comes from GetProtectedValue(e), so e must already carry the
                // protected data; this first section supplies everything down to IsIndexed, and o
                // is reassigned at two later points, so each read sees only the section most
                // recently fetched.
                CacheEntry o = (CacheEntry)GetSection(GetProtectedValue(e), ResourceLookup.ResourceTable.GetString(5814));
                // IsCustomized has no try or null check: a missing entry reaches bool.Parse as
                // null and throws ArgumentNullException, and text other than True or False (any
                // case, surrounding whitespace allowed) throws FormatException, ending the load
                // before any later property is set.
                IsCustomized = bool.Parse((string)GetValue(o, LookupString(5850)));

                // Most blocks below share this shape: test the entry for null, convert it if
                // present, otherwise assign a default, and assign that same default again in the
                // catch, so a present but unconvertible value ends up the same as an absent one.
                try {
                    if (GetValue(o, LookupString(6018)) != null) {
                        IsReadOnly = ToBoolean(GetValue(o, LookupString(6018)));
                    }
                    else {
                        IsReadOnly = false;
                    }
                }
                catch {
                    IsReadOnly = false;
                }
                try {
                    if (GetValue(o, ResourceLookup.ResourceTable.GetString(6050)) != null) {
                        AllowResize = ToBoolean(o.GetString(ResourceLookup.ResourceTable.GetString(6050)));
                    }
                    else {
                        AllowResize = false;
                    }
                }
                catch {
                    AllowResize = false;
                }
                // Unlike the flags around it, ShowHints falls back to true both when the entry is
                // absent and when bool.Parse rejects it, so only text that parses as false turns
                // it off.
                try {
                    if (GetValue(o, LookupString(5912)) != null) {
                        ShowHints = bool.Parse((string)GetValue(o, ResourceLookup.ResourceTable.GetString(5912)));
                    }
                    else {
                        ShowHints = true;
                    }
                }
                catch {
                    ShowHints = true;
                }
                try {
                    if (o.GetString((string)LookupString(5968)) != null) {
                        ShowTitle = ToBoolean(GetValue(o, ResourceLookup.ResourceTable.GetString(5968)));
                    }
                    else {
                        ShowTitle = false;
                    }
                }
                catch {
                    ShowTitle = false;
                }
                // FontFamily is not read from the section; every load resets it to an empty string
                // and discards any earlier value.
                FontFamily = "";

                // Folder, Header and Subtitle are copied by cast, so a value that is not a string
                // throws InvalidCastException and the catch gives an empty string, just as an
                // absent entry does.
                try {
                    if (GetValue(o, LookupString(6126)) != null) {
                        Folder = (string)GetValue(o, LookupString(6126));
                    }
                    else {
                        Folder = "";
                    }
                }
                catch {
                    Folder = "";
                }
                try {
                    if (GetValue(o, LookupString(6146)) != null) {
                        Header = (string)GetValue(o, LookupString(6146));
                    }
                    else {
                        Header = "";
                    }
                }
                catch {
                    Header = "";
                }
                try {
                    if (GetValue(o, ResourceLookup.ResourceTable.GetString(6166)) != null) {
                        Subtitle = (string)GetValue(o, LookupString(6166));
                    }
                    else {
                        Subtitle = "";
                    }
                }
                catch {
                    Subtitle = "";
                }

                // IsShared and IsRequired are null-checked but not wrapped in try, so a present
                // value that ToBoolean cannot convert propagates out of LoadLicense, while an
                // absent one simply gives false.
                if (GetValue(o, LookupString(6342)) != null) {
                    IsShared = ToBoolean(GetValue(o, LookupString(6342)));
                }
                else {
                    IsShared = false;
                }
                if (GetValue(o, LookupString(6384)) != null) {
                    IsRequired = ToBoolean(GetValue(o, LookupString(6384)));
                }
                else {
                    IsRequired = false;
                }

                // IsMuted falls back to true when absent, but its catch is empty: if the lookup or
                // ToBoolean throws, IsMuted keeps the value it had before this call.
                try {
                    if (o.GetString((string)LookupString(6424)) != null) {
                        IsMuted = ToBoolean(GetValue(o, LookupString(6424)));
                    }
                    else {
                        IsMuted = true;
                    }
                }
                catch {
                }
                // As with IsMuted, a failure while reading IsLocked is swallowed without any
                // assignment, so only a clean read or an absent entry changes it.
                try {
                    if (GetValue(o, LookupString(6468)) != null) {
                        IsLocked = ToBoolean(o.GetString(ResourceLookup.ResourceTable.GetString(6468)));
                    }
                    else {
                        IsLocked = false;
                    }
                }
                catch {
                }
                try {
                    if (GetValue(o, LookupString(6506)) != null) {
                        IsDetached = bool.Parse((string)GetValue(o, LookupString(6506)));
                    }
                    else {
                        IsDetached = false;
                    }
                }
                catch {
                    IsDetached = false;
                }
                // IsFavorite takes true when absent, yet a value bool.Parse rejects lands in the
                // empty catch and leaves IsFavorite unchanged rather than true.
                try {
                    if (GetValue(o, LookupString(6580)) != null) {
                        IsFavorite = bool.Parse(o.GetString((string)LookupString(6580)));
                    }
                    else {
                        IsFavorite = true;
                    }
                }
                catch {
                }
                try {
                    if (GetValue(o, LookupString(6630)) != null) {
                        IsHidden = ToBoolean(GetValue(o, LookupString(6630)));
                    }
                    else {
                        IsHidden = false;
                    }
                }
                catch {
                    IsHidden = false;
                }
                // ShowIcons falls back to true, as do ShowToolbar, UseDarkTheme and IsChecked
                // further down; the other flags in these blocks fall back to false.
                try {
                    if (GetValue(o, LookupString(6668)) != null) {
                        ShowIcons = ToBoolean(o.GetString(ResourceLookup.ResourceTable.GetString(6668)));
                    }
                    else {
                        ShowIcons = true;
                    }
                }
                catch {
                    ShowIcons = true;
                }
                try {
                    if (GetValue(o, LookupString(6714)) != null) {
                        ShowGrid = ToBoolean(o.GetString((string)LookupString(6714)));
                    }
                    else {
                        ShowGrid = false;
                    }
                }
                catch {
                    ShowGrid = false;
                }
                try {
                    if (GetValue(o, LookupString(6750)) != null) {
                        SnapToGrid = ToBoolean(GetValue(o, LookupString(6750)));
                    }
                    else {
                        SnapToGrid = false;
                    }
                }
                catch {
                    SnapToGrid = false;
                }
                try {
                    if (o.GetString((string)LookupString(6788)) != null) {
                        IsTracked = ToBoolean(o.GetString((string)LookupString(6788)));
                    }
                    else {
                        IsTracked = false;
                    }
                }
                catch {
                    IsTracked = false;
                }
                try {
                    if (GetValue(o, LookupString(6834)) != null) {
                        AutoSave = ToBoolean(GetValue(o, LookupString(6834)));
                    }
                    else {
                        AutoSave = false;
                    }
                }
                catch {
                    AutoSave = false;
                }
                try {
                    if (o.GetString(ResourceLookup.ResourceTable.GetString(6872)) != null) {
                        ShowStatusBar = bool.Parse((string)GetValue(o, LookupString(6872)));
                    }
                    else {
                        ShowStatusBar = false;
                    }
                }
                catch {
                    ShowStatusBar = false;
                }
                try {
                    if (GetValue(o, ResourceLookup.ResourceTable.GetString(6908)) != null) {
                        EnableSounds = ToBoolean(GetValue(o, LookupString(6908)));
                    }
                    else {
                        EnableSounds = false;
                    }
                }
                catch {
                    EnableSounds = false;
                }
                try {
                    if (GetValue(o, LookupString(6950)) != null) {
                        EnableNotifications = ToBoolean(GetValue(o, LookupString(6950)));
                    }
                    else {
                        EnableNotifications = false;
                    }
                }
                catch {
                    EnableNotifications = false;
                }
                try {
                    if (GetValue(o, ResourceLookup.ResourceTable.GetString(6988)) != null) {
                        IsDirty = bool.Parse((string)GetValue(o, LookupString(6988)));
                    }
                    else {
                        IsDirty = false;
                    }
                }
                catch {
                    IsDirty = false;
                }
                try {
                    if (GetValue(o, LookupString(7032)) != null) {
                        AllowDrag = bool.Parse((string)GetValue(o, LookupString(7032)));
                    }
                    else {
                        AllowDrag = false;
                    }
                }
                catch {
                    AllowDrag = false;
                }
                try {
                    if (GetValue(o, LookupString(7064)) != null) {
                        ShowToolbar = ToBoolean(GetValue(o, LookupString(7064)));
                    }
                    else {
                        ShowToolbar = true;
                    }
                }
                catch {
                    ShowToolbar = true;
                }
                try {
                    if (o.GetString((string)LookupString(7096)) != null) {
                        UseDarkTheme = bool.Parse(o.GetString((string)LookupString(7096)));
                    }
                    else {
                        UseDarkTheme = true;
                    }
                }
                catch {
                    UseDarkTheme = true;
                }
                try {
                    if (GetValue(o, LookupString(7172)) != null) {
                        IsAutoStart = bool.Parse((string)GetValue(o, LookupString(7172)));
                    }
                    else {
                        IsAutoStart = false;
                    }
                }
                catch {
                    IsAutoStart = false;
                }
                try {
                    if (GetValue(o, ResourceLookup.ResourceTable.GetString(7236)) != null) {
                        WrapText = ToBoolean(GetValue(o, ResourceLookup.ResourceTable.GetString(7236)));
                    }
                    else {
                        WrapText = false;
                    }
                }
                catch {
                    WrapText = false;
                }
                try {
                    if (GetValue(o, LookupString(7286)) != null) {
                        ConfirmOnExit = ToBoolean(GetValue(o, LookupString(7286)));
                    }
                    else {
                        ConfirmOnExit = false;
                    }
                }
                catch {
                    ConfirmOnExit = false;
                }
                try {
                    if (o.GetString((string)LookupString(7350)) != null) {
                        ShowLineNumbers = ToBoolean(GetValue(o, LookupString(7350)));
                    }
                    else {
                        ShowLineNumbers = false;
                    }
                }
                catch {
                    ShowLineNumbers = false;
                }
                try {
                    if (o.GetString((string)LookupString(7414)) != null) {
                        IsExpanded = ToBoolean(GetValue(o, LookupString(7414)));
                    }
                    else {
                        IsExpanded = false;
                    }
                }
                catch {
                    IsExpanded = false;
                }
                try {
                    if (o.GetString((string)LookupString(7484)) != null) {
                        IsSelected = ToBoolean(GetValue(o, ResourceLookup.ResourceTable.GetString(7484)));
                    }
                    else {
                        IsSelected = false;
                    }
                }
                catch {
                    IsSelected = false;
                }
                try {
                    if (o.GetString((string)LookupString(7542)) != null) {
                        IsChecked = ToBoolean(GetValue(o, LookupString(7542)));
                    }
                    else {
                        IsChecked = true;
                    }
                }
                catch {
                    IsChecked = true;
                }
                try {
                    if (o.GetString((string)LookupString(7588)) != null) {
                        HighlightErrors = ToBoolean(GetValue(o, LookupString(7588)));
                    }
                    else {
                        HighlightErrors = false;
                    }
                }
                catch {
                    HighlightErrors = false;
                }
                // RetryCount is the only number in the first section; it becomes 9 both when the
                // entry is absent and when ToInt32 throws, so a malformed count behaves like a
                // missing one.
                try {
                    if (GetValue(o, LookupString(7656)) != null) {
                        RetryCount = ToInt32(o.GetString((string)LookupString(7656)));
                    }
                    else {
                        RetryCount = 9;
                    }
                }
                catch {
                    RetryCount = 9;
                }
                try {
                    if (GetValue(o, LookupString(7736)) != null) {
                        UseCompression = ToBoolean(GetValue(o, LookupString(7736)));
                    }
                    else {
                        UseCompression = false;
                    }
                }
                catch {
                    UseCompression = false;
                }
                try {
                    if (GetValue(o, ResourceLookup.ResourceTable.GetString(7832)) != null) {
                        IsSystem = ToBoolean(GetValue(o, LookupString(7832)));
                    }
                    else {
                        IsSystem = false;
                    }
                }
                catch {
                    IsSystem = false;
                }
                try {
                    if (GetValue(o, LookupString(7918)) != null) {
                        IsInitialized = ToBoolean(GetValue(o, LookupString(7918)));
                    }
                    else {
                        IsInitialized = true;
                    }
                }
                catch {
                    IsInitialized = true;
                }
                // IsVisible and IsActive take true when their entries are absent but, having empty
                // catch blocks, keep their prior values if reading or converting throws.
                try {
                    if (GetValue(o, LookupString(7970)) != null) {
                        IsVisible = ToBoolean(GetValue(o, LookupString(7970)));
                    }
                    else {
                        IsVisible = true;
                    }
                }
                catch {
                }
                try {
                    if (o.GetString((string)LookupString(8022)) != null) {
                        IsActive = ToBoolean(GetValue(o, LookupString(8022)));
                    }
                    else {
                        IsActive = true;
                    }
                }
                catch {
                }

                // IsFixed is read without try, so a conversion failure escapes LoadLicense; an
                // absent entry gives true.
                if (GetValue(o, LookupString(8228)) != null) {
                    IsFixed = ToBoolean(GetValue(o, ResourceLookup.ResourceTable.GetString(8228)));
                }
                else {
                    IsFixed = true;
                }
                // Caption, Name2 and Owner are cast straight from the section with no default, so
                // an absent entry leaves them null and a non-string value throws out of the
                // method.
                Caption = (string)GetValue(o, LookupString(8320));
                Name2 = (string)GetValue(o, LookupString(8390));
                Owner = (string)GetValue(o, LookupString(8470));

                // Prefix and Suffix test for presence first, whereas Code is read directly and a
                // null result is swapped for an empty string; all three become an empty string
                // after an exception.
                try {
                    if (GetValue(o, LookupString(8510)) != null) {
                        Prefix = (string)GetValue(o, ResourceLookup.ResourceTable.GetString(8510));
                    }
                    else {
                        Prefix = "";
                    }
                }
                catch {
                    Prefix = "";
                }
                try {
                    Code = o.GetString((string)LookupString(8444));
                    if (Code == null) {
                        Code = "";
                    }
                }
                catch {
                    Code = "";
                }
                try {
                    if (GetValue(o, LookupString(8906)) != null) {
                        Suffix = o.GetString((string)LookupString(8906));
                    }
                    else {
                        Suffix = "";
                    }
                }
                catch {
                    Suffix = "";
                }
                // Author and Email fall back to resource strings 3552 and 3656 rather than to an
                // empty string, both when the entry is absent and when reading it throws.
                try {
                    if (GetValue(o, ResourceLookup.ResourceTable.GetString(8934)) != null) {
                        Author = o.GetString((string)LookupString(8934));
                    }
                    else {
                        Author = ResourceLookup.ResourceTable.GetString(3552);
                    }
                }
                catch {
                    Author = (string)LookupString(3552);
                }
                try {
                    if (GetValue(o, LookupString(8968)) != null) {
                        Email = (string)GetValue(o, LookupString(8968));
                    }
                    else {
                        Email = ResourceLookup.ResourceTable.GetString(3656);
                    }
                }
                catch {
                    Email = (string)LookupString(3656);
                }
                // Domain is an unguarded cast: null when absent, and an exception out of
                // LoadLicense when the value is not a string.
                Domain = (string)GetValue(o, LookupString(8550));
                // ConnectionString and Tooltip use the read-then-replace-null form, so after these
                // blocks both are non-null whether the read succeeded, returned null or threw.
                try {
                    ConnectionString = (string)GetValue(o, LookupString(8618));
                    if (ConnectionString == null) {
                        ConnectionString = "";
                    }
                }
                catch {
                    ConnectionString = "";
                }
                try {
                    Tooltip = o.GetString((string)LookupString(8668));
                    if (Tooltip == null) {
                        Tooltip = "";
                    }
                }
                catch {
                    Tooltip = "";
                }
                // IsTemporary must be present and parse as a boolean; otherwise bool.Parse throws
                // and the load stops here.
                IsTemporary = bool.Parse((string)GetValue(o, LookupString(8742)));
                // IsReserved changes only when its entry exists and LengthOf reports more than
                // zero; an absent or empty entry leaves the previous value, since no default is
                // assigned.
                if (GetValue(o, LookupString(8802)) != null && LengthOf(GetValue(o, ResourceLookup.ResourceTable.GetString(8802))) > 0) {
                    IsReserved = ToBoolean(o.GetString((string)LookupString(8802)));
                }
                // The raw value at key 8842 goes to StoreKey with KeyStore, unconverted and
                // without a null check, so a missing entry is passed on as whatever GetValue
                // returns for it.
                StoreKey(KeyStore, GetValue(o, LookupString(8842)));
                // Title is read directly with o.GetString and is left null if the entry is absent.
                Title = o.GetString((string)LookupString(8864));

                // This entry holds alternating keys and values separated by '|'; each pair is
                // added to Lookup through AddLookupEntry.
                string pairs = o.GetString((string)LookupString(9056));
                string[] parts = (string[])SplitText(pairs, new char[] { '|' });
                // The loop runs parts.Length / 2 times with integer division, taking parts[index *
                // 2] as key and parts[index * 2 + 1] as value: five parts give two pairs (indices
                // 0-1 and 2-3) and the fifth is ignored, while a single part gives none.
                for (int index = 0; index < parts.Length / 2; index++) {
                    // Key and value each get two substitutions with the same string arguments in
                    // the same order, first the 9012 string replaced by the 9006 string, then the
                    // 9028 string by the 2460 string; text produced by the first can be changed by
                    // the second, so swapping them would change the stored pairs.
                    AddLookupEntry(Lookup, ((string)ReplaceText(parts[index * 2], ResourceLookup.ResourceTable.GetString(9012), ResourceLookup.ResourceTable.GetString(9006))).Replace((string)LookupString(9028), (string)LookupString(2460)), ReplaceText(ReplaceText(parts[index * 2 + 1], LookupString(9012), LookupString(9006)), LookupString(9028), LookupString(2460)));
                }
                // IsIndexed is the last read from the first section and, like IsTemporary, has no
                // guard.
                IsIndexed = bool.Parse((string)GetValue(o, LookupString(9114)));

                // Reassigning o switches to the second section; every read from here to the next
                // reassignment refers to it.
                o = (CacheEntry)GetSection(GetProtectedValue(e), LookupString(9178));
                try {
                    if (GetValue(o, LookupString(10696)) != null) {
                        IsSticky = ToBoolean(GetValue(o, LookupString(10696)));
                    }
                    else {
                        IsSticky = true;
                    }
                }
                catch {
                    IsSticky = true;
                }
                // Url has no else branch: an absent entry leaves Url unchanged, while an exception
                // sets it to an empty string.
                try {
                    if (GetValue(o, LookupString(10770)) != null) {
                        Url = (string)GetValue(o, LookupString(10770));
                    }
                }
                catch {
                    Url = "";
                }
                // IsLinked and IsSynced are required; IsSynced must be read before the next three
                // lines because IsSecure, IsVerified and IsPrimary use it as their fallback.
                IsLinked = bool.Parse((string)GetValue(o, LookupString(9208)));
                IsSynced = ToBoolean(GetValue(o, LookupString(9412)));
                // Seeding the three flags from IsSynced means each equals IsSynced unless its own
                // entry is present and converts: with IsSynced true and only the IsSecure entry
                // reading false, IsSecure ends false while IsVerified and IsPrimary end true.
                IsSecure = IsSynced;
                IsVerified = IsSynced;
                IsPrimary = IsSynced;

                try {
                    if (GetValue(o, LookupString(9542)) != null) {
                        IsSecure = ToBoolean(GetValue(o, LookupString(9542)));
                    }
                    else {
                        IsSecure = IsSynced;
                    }
                }
                catch {
                    IsSecure = IsSynced;
                }
                try {
                    if (GetValue(o, LookupString(9258)) != null) {
                        IsFirstRun = ToBoolean(o.GetString(ResourceLookup.ResourceTable.GetString(9258)));
                    }
                    else {
                        IsFirstRun = true;
                    }
                }
                catch {
                    IsFirstRun = true;
                }
                try {
                    if (GetValue(o, LookupString(9606)) != null) {
                        IsVerified = ToBoolean(GetValue(o, LookupString(9606)));
                    }
                    else {
                        IsVerified = IsSynced;
                    }
                }
                catch {
                    IsVerified = IsSynced;
                }
                try {
                    if (o.GetString((string)LookupString(9474)) != null) {
                        IsPrimary = ToBoolean(GetValue(o, ResourceLookup.ResourceTable.GetString(9474)));
                    }
                    else {
                        IsPrimary = IsSynced;
                    }
                }
                catch {
                    IsPrimary = IsSynced;
                }
                try {
                    if (GetValue(o, LookupString(9672)) != null) {
                        IsCompleted = ToBoolean(GetValue(o, ResourceLookup.ResourceTable.GetString(9672)));
                    }
                    else {
                        IsCompleted = true;
                    }
                }
                catch {
                    IsCompleted = true;
                }
                // IsRemote takes true when absent, but a failing conversion escapes because this
                // block has no try.
                if (GetValue(o, LookupString(9308)) != null) {
                    IsRemote = ToBoolean(GetValue(o, LookupString(9308)));
                }
                else {
                    IsRemote = true;
                }
                try {
                    if (GetValue(o, LookupString(9360)) != null) {
                        IsOpen = ToBoolean(o.GetString((string)LookupString(9360)));
                    }
                    else {
                        IsOpen = true;
                    }
                }
                catch {
                    IsOpen = true;
                }
                // Entry 10016 holds SAYZA6bSnS, as BuildNode writes it and Load reads it.
                if (GetValue(o, ResourceLookup.ResourceTable.GetString(10016)) != null) {
                    // A present value that is not boolean text makes bool.Parse throw out of
                    // LoadLicense, since this block has no try; an absent entry gives false.
                    SAYZA6bSnS = bool.Parse((string)GetValue(o, LookupString(10016)));
                }
                else {
                    SAYZA6bSnS = false;
                }
                if (GetValue(o, LookupString(9758)) != null) {
                    IsArchived = ToBoolean(GetValue(o, LookupString(9758)));
                }
                else {
                    IsArchived = false;
                }
                // IsBusy is never read from the store; each load resets it to false.
                IsBusy = false;
                // IsCollapsed, IsCached and IsMultiUser take false when absent and, lacking try
                // blocks, let conversion errors escape.
                if (GetValue(o, LookupString(11070)) != null) {
                    IsCollapsed = ToBoolean(GetValue(o, LookupString(11070)));
                }
                else {
                    IsCollapsed = false;
                }
                if (o.GetString(ResourceLookup.ResourceTable.GetString(11274)) != null) {
                    IsCached = bool.Parse((string)GetValue(o, LookupString(11274)));
                }
                else {
                    IsCached = false;
                }
                if (GetValue(o, ResourceLookup.ResourceTable.GetString(11120)) != null) {
                    IsMultiUser = ToBoolean(o.GetString((string)LookupString(11120)));
                }
                else {
                    IsMultiUser = false;
                }
                // Kind is converted by ParseEnum into LicenseTypes.LicenseKind using the type from
                // the metadata handle; with no else and an empty catch, Kind changes only when the
                // entry is present and parses.
                try {
                    if (o.GetString((string)LookupString(11174)) != null) {
                        Kind = (LicenseTypes.LicenseKind)ParseEnum(TypeFromHandle(Metadata.Resolution.MetadataResolver.GetTypeHandle(33554532)), GetValue(o, LookupString(11174)));
                    }
                }
                catch {
                }
                // IsWide is unguarded, so a missing or unconvertible entry is handled only as far
                // as ToBoolean handles it.
                IsWide = ToBoolean(GetValue(o, LookupString(10118)));

                try {
                    if (o.GetString((string)LookupString(9860)) != null) {
                        IsEnabled = ToBoolean(GetValue(o, LookupString(9860)));
                    }
                    else {
                        IsEnabled = false;
                    }
                }
                catch {
                    IsEnabled = false;
                }
                // IsPerpetual, IsPaused, IsStarted and HasExtraData fall back to true, while
                // IsEnabled, IsStopped, IsFailed, IsOffline and IsGrouped fall back to false.
                try {
                    if (o.GetString(ResourceLookup.ResourceTable.GetString(9898)) != null) {
                        IsPerpetual = ToBoolean(GetValue(o, LookupString(9898)));
                    }
                    else {
                        IsPerpetual = true;
                    }
                }
                catch {
                    IsPerpetual = true;
                }
                try {
                    if (GetValue(o, LookupString(9936)) != null) {
                        IsPaused = ToBoolean(GetValue(o, LookupString(9936)));
                    }
                    else {
                        IsPaused = true;
                    }
                }
                catch {
                    IsPaused = true;
                }
                try {
                    if (GetValue(o, ResourceLookup.ResourceTable.GetString(9978)) != null) {
                        IsStarted = bool.Parse((string)GetValue(o, LookupString(9978)));
                    }
                    else {
                        IsStarted = true;
                    }
                }
                catch {
                    IsStarted = true;
                }
                try {
                    if (o.GetString((string)LookupString(10166)) != null) {
                        IsStopped = ToBoolean(GetValue(o, LookupString(10166)));
                    }
                    else {
                        IsStopped = false;
                    }
                }
                catch {
                    IsStopped = false;
                }
                try {
                    if (GetValue(o, LookupString(10222)) != null) {
                        IsFailed = bool.Parse(o.GetString((string)LookupString(10222)));
                    }
                    else {
                        IsFailed = false;
                    }
                }
                catch {
                    IsFailed = false;
                }
                try {
                    if (GetValue(o, LookupString(10856)) != null) {
                        IsOffline = ToBoolean(GetValue(o, LookupString(10856)));
                    }
                    else {
                        IsOffline = false;
                    }
                }
                catch {
                    IsOffline = false;
                }
                try {
                    if (GetValue(o, LookupString(10918)) != null) {
                        HasExtraData = bool.Parse((string)GetValue(o, LookupString(10918)));
                    }
                    else {
                        HasExtraData = true;
                    }
                }
                catch {
                    HasExtraData = true;
                }
                try {
                    if (GetValue(o, ResourceLookup.ResourceTable.GetString(10990)) != null) {
                        IsGrouped = bool.Parse(o.GetString((string)LookupString(10990)));
                    }
                    else {
                        IsGrouped = false;
                    }
                }
                catch {
                    IsGrouped = false;
                }
                // Alignment is chosen by string equality between entry 10296 and resource string
                // 12276: only an exact, case-sensitive match selects Trial_Days, and any other
                // value, including a null from an absent entry, selects Runtime_Minutes.
                if (o.GetString(ResourceLookup.ResourceTable.GetString(10296)) == ResourceLookup.ResourceTable.GetString(12276)) {
                    Alignment = LicenseTypes.LicenseKind.Trial_Days;
                }
                else {
                    Alignment = LicenseTypes.LicenseKind.Runtime_Minutes;
                }

                // PageSize is required; ToInt32 runs on the raw value with no null check or try.
                PageSize = ToInt32(GetValue(o, ResourceLookup.ResourceTable.GetString(10340)));
                // Version, Margin, MaxRetries, Columns and GraceDays have no else branch and empty
                // catches, so each keeps its earlier value unless its entry is present and
                // converts.
                try {
                    if (o.GetString((string)LookupString(11224)) != null) {
                        Version = ToInt32(GetValue(o, ResourceLookup.ResourceTable.GetString(11224)));
                    }
                }
                catch {
                }
                try {
                    if (o.GetString((string)LookupString(10384)) != null) {
                        // Margin uses Convert.ToInt32 on a string, which throws FormatException
                        // for non-numeric text and OverflowException beyond the Int32 range; both
                        // are swallowed and Margin stays as it was.
                        Margin = Convert.ToInt32((string)GetValue(o, LookupString(10384)));
                    }
                }
                catch {
                }
                try {
                    if (GetValue(o, LookupString(10426)) != null) {
                        MaxRetries = ToInt32(GetValue(o, LookupString(10426)));
                    }
                }
                catch {
                }
                // SelectedIndex, unlike the other counts in this section, has an explicit fallback
                // of -1 for both absent and unconvertible entries.
                try {
                    if (o.GetString((string)LookupString(10478)) != null) {
                        SelectedIndex = ToInt32(GetValue(o, LookupString(10478)));
                    }
                    else {
                        SelectedIndex = -1;
                    }
                }
                catch {
                    SelectedIndex = -1;
                }
                try {
                    if (o.GetString((string)LookupString(10546)) != null) {
                        Columns = ToInt32(o.GetString((string)LookupString(10546)));
                    }
                }
                catch {
                }
                try {
                    if (o.GetString((string)LookupString(10594)) != null) {
                        GraceDays = ToInt32(GetValue(o, ResourceLookup.ResourceTable.GetString(10594)));
                    }
                }
                catch {
                }

                // CreatedAt expects at least eight characters holding a four-digit year, two-digit
                // month and two-digit day at offsets 0, 4 and 6; characters after offset 7 are
                // ignored.
                try {
                    if (o.GetString((string)LookupString(10652)) != null) {
                        // Substring(0, 4) throws ArgumentOutOfRangeException for a value shorter
                        // than four characters, and the DateTime constructor throws for an
                        // impossible month or day, such as month 13 or day 31 in a 30-day month;
                        // the empty catch then leaves CreatedAt unchanged.
                        string dateYear = o.GetString((string)LookupString(10652)).Substring(0, 4);
                        string dateMonth = (string)SubstringOf(GetValue(o, ResourceLookup.ResourceTable.GetString(10652)), 4, 2);
                        string dateDay = (string)SubstringOf(o.GetString((string)LookupString(10652)), 6, 2);
                        CreatedAt = new DateTime(ToInt32(dateYear), ToInt32(dateMonth), ToInt32(dateDay));
                    }
                }
                catch {
                }
                // ExpiryDate is sliced the same way from entry 11338, and any failure likewise
                // leaves the earlier date in place.
                try {
                    if (o.GetString((string)LookupString(11338)) != null) {
                        string dateYear = ((string)GetValue(o, LookupString(11338))).Substring(0, 4);
                        string dateMonth = (string)SubstringOf(GetValue(o, LookupString(11338)), 4, 2);
                        string dateDay = (string)SubstringOf(o.GetString(ResourceLookup.ResourceTable.GetString(11338)), 6, 2);
                        ExpiryDate = new DateTime(ToInt32(dateYear), Convert.ToInt32(dateMonth), ToInt32(dateDay));
                    }
                }
                catch {
                }

                // The third section supplies the remaining text settings and the two colours.
                o = (CacheEntry)GetSection(GetProtectedValue(e), ResourceLookup.ResourceTable.GetString(11388));
                // Region is an unguarded cast, null when its entry is absent.
                Region = (string)GetValue(o, LookupString(11406));
                // OwnerName falls back to resource string 5762 when absent or unreadable, and in
                // this method never to an empty string.
                try {
                    OwnerName = (string)GetValue(o, LookupString(11974));
                    if (OwnerName == null) {
                        OwnerName = (string)LookupString(5762);
                    }
                }
                catch {
                    OwnerName = ResourceLookup.ResourceTable.GetString(5762);
                }
                try {
                    Language = o.GetString((string)LookupString(11440));
                    if (Language == null) {
                        Language = "";
                    }
                }
                catch {
                    Language = "";
                }
                // Category, Mode and, below, Icon are read unguarded and may end up null.
                Category = (string)GetValue(o, LookupString(11482));
                Mode = o.GetString((string)LookupString(11532));

                // Theme changes only when the entry's text is non-empty; for an absent entry,
                // ToString on null throws NullReferenceException, which the empty catch absorbs,
                // so Theme keeps its prior value in both cases.
                try {
                    if (GetValue(o, LookupString(11572)).ToString().Length > 0) {
                        Theme = (string)GetValue(o, ResourceLookup.ResourceTable.GetString(11572));
                    }
                }
                catch {
                }
                // Icon must be assigned before the Font block because Font's catch copies it.
                Icon = o.GetString(ResourceLookup.ResourceTable.GetString(11694));

                // A present non-empty entry is copied into Font and an empty one leaves Font
                // unchanged; an absent one makes the ToString call on null throw, and the catch
                // then sets Font to Icon, so only a missing or failing entry takes Icon's value.
                try {
                    if (LengthOf(o.GetString(ResourceLookup.ResourceTable.GetString(11746)).ToString()) > 0) {
                        Font = (string)GetValue(o, LookupString(11746));
                    }
                }
                catch {
                    Font = Icon;
                }
                // Locale uses the same test as Font, but its catch is empty, so an absent entry
                // leaves Locale as it was.
                try {
                    if (LengthOf(o.GetString((string)LookupString(11794)).ToString()) > 0) {
                        Locale = (string)GetValue(o, LookupString(11794));
                    }
                }
                catch {
                }
                // Both colours go through ToColor unguarded, so a failure here ends the load after
                // every other property has been set.
                PrimaryColor = ToColor(GetValue(o, LookupString(11858)));
                SecondaryColor = ToColor(GetValue(o, LookupString(11918)));
            }
        }
    }
}
