/*
 * Keeps the catalog of avatar items a player can pick (hair, suits, accessories, animations,
 * backgrounds, expressions, skin colors) and maps each item id to the pack that provides it. Pack
 * definitions are read once from a YAML text resource into static dictionaries and lists. Purchase
 * flags come from PlayerPrefs, and the items of purchased packs are sorted into per-gender,
 * per-category dictionaries by parsing the underscore-separated id. The current style picks a set
 * of favorite items and a style bitmask, and GetAssetNames keeps only the ids whose pack scope
 * mask shares a bit with both the style mask and the combined availability mask of purchased
 * packs. Initial must run before the getters hold useful data. UpdateData re-reads purchases, and
 * setting CurrentStyle rebuilds the favorites and the main character's style gender.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using YamlDotNet.Serialization;
using System.IO;
using System.Linq;

namespace DralaTra
{
    /// <summary>
    /// All state lives in static fields, so every caller shares the same dictionaries and lists,
    /// and the getters below return those live collections rather than copies.
    /// </summary>
    public static class StyleManager
    {
        // Members
        private class Pack
        {
            /// <summary>
            /// One pack entry from the YAML resource. Name is the key for every per-pack dictionary
            /// and list, and it is also the PlayerPrefs key that UpdatePurchasedList checks to
            /// decide whether the pack is owned.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// OnSale, Free and FavoriteSuit act as flags: only the value 1 puts the pack name into
            /// the matching list, and any other number is ignored.
            /// </summary>
            public int OnSale { get; set; }
            public int Free { get; set; }
            public int FavoriteSuit { get; set; }
            /// <summary>
            /// Copied into STYLE_MASKS and becomes CURRENT_STYLE_MASK when this pack is chosen as
            /// the current style.
            /// </summary>
            public uint StyleMask { get; set; }
            /// <summary>
            /// Copied into PACK_SCOPE_MASKS; GetScopeMask returns it, with bit 0 added, for every
            /// item that belongs to this pack.
            /// </summary>
            public uint ScopeMask { get; set; }
            /// <summary>
            /// Copied into AVAILABILITY_MASKS; GetAvailabilityMask ORs it into the result only
            /// while the pack is in the purchased list.
            /// </summary>
            public uint AvailabilityMask { get; set; }
            /// <summary>
            /// Item ids of the pack. An id listed in several packs is attributed only to the first
            /// pack that lists it, in allPackItemDict.
            /// </summary>
            public string[] Items { get; set; }
        }
        /// <summary>
        /// Root object of the YAML document; ConvertPackDataToDictionary walks its Packs array in
        /// order.
        /// </summary>
        private class IAPInfo
        {
            public Pack[] Packs { get; set; }
        }

        /// <summary>
        /// Set only by UpdateStyleMask, from STYLE_MASKS. It starts equal to the default style's
        /// mask, so FilterByMask works before any style has been chosen.
        /// </summary>
        private static uint CURRENT_STYLE_MASK = 1;
        private const uint DEFAULT_STYLE_MASK = 1;
        /// <summary>
        /// Seeded with the default style only. ConvertPackDataToDictionary adds one entry per pack
        /// and never overwrites an existing key, so the default entry keeps its value.
        /// </summary>
        private static Dictionary<string, uint> STYLE_MASKS = new Dictionary<string, uint>()
                                                            {
                                                                { "default_b_01", DEFAULT_STYLE_MASK }, // 0001
                                                            };
        /// <summary>
        /// The seeded value for the default style is replaced after loading by
        /// CaculateDefaultPackScopeMask. Packs add their own entries without overwriting existing
        /// keys.
        /// </summary>
        private static Dictionary<string, uint> PACK_SCOPE_MASKS = new Dictionary<string, uint>()
                                                            {
                                                                { "default_b_01", 15 }, // 1111
                                                            };
        /// <summary>
        /// The default style's entry is always ORed into GetAvailabilityMask, whether or not
        /// anything has been purchased.
        /// </summary>
        private static Dictionary<string, uint> AVAILABILITY_MASKS = new Dictionary<string, uint>()
                                                            {
                                                                { "default_b_01", 1 }, // 0001
                                                            };
        /// <summary>
        /// Each of these maps an item id to its origin: the name of the pack it came from, or the
        /// default style name for built-in items. They are filled by CategorizeByID and
        /// InitDefaultStyleDictionary, and only ClearDictionary removes entries.
        /// </summary>
        private static Dictionary<string, string> maleHairDict = new Dictionary<string, string>();
        private static Dictionary<string, string> maleSuitDict = new Dictionary<string, string>();
        private static Dictionary<string, string> maleAccDict = new Dictionary<string, string>();
        private static Dictionary<string, string> maleAnimationDict = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleHairDict = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleSuitDict = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleAccDict = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleAnimationDict = new Dictionary<string, string>();
        /// <summary>
        /// One background dictionary serves both genders, so the male and female branches of the
        /// getters and of ClearDictionary all reach the same object.
        /// </summary>
        private static Dictionary<string, string> backgroundDict = new Dictionary<string, string>();
        /// <summary>
        /// Expression and skin color entries come only from the key sets of AvatarTools, and
        /// GetAssetNames returns them without any mask filtering.
        /// </summary>
        private static Dictionary<string, string> expressionDict = new Dictionary<string, string>();
        private static Dictionary<string, string> skinColorDict = new Dictionary<string, string>();

        /// <summary>
        /// Built-in items of the default style. They are filled once by InitDefaultStyleDictionary
        /// and copied into the favorite dictionaries whenever the default style is current.
        /// </summary>
        private static Dictionary<string, string> maleHairDictDefaultStyle = new Dictionary<string, string>();
        private static Dictionary<string, string> maleSuitDictDefaultStyle = new Dictionary<string, string>();
        private static Dictionary<string, string> maleAccDictDefaultStyle = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleHairDictDefaultStyle = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleSuitDictDefaultStyle = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleAccDictDefaultStyle = new Dictionary<string, string>();

        /// <summary>
        /// Items of the current style, cleared and rebuilt by IdentifyStyle every time the style
        /// changes or the data is refreshed.
        /// </summary>
        private static Dictionary<string, string> maleHairDictFavorite = new Dictionary<string, string>();
        private static Dictionary<string, string> maleSuitDictFavorite = new Dictionary<string, string>();
        private static Dictionary<string, string> maleAccDictFavorite = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleHairDictFavorite = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleSuitDictFavorite = new Dictionary<string, string>();
        private static Dictionary<string, string> femaleAccDictFavorite = new Dictionary<string, string>();

        /// <summary>
        /// Item id to pack name for every item in the YAML, purchased or not. GetBundleName reads
        /// it.
        /// </summary>
        private static Dictionary<string, string> allPackItemDict = new Dictionary<string, string>();
        /// <summary>
        /// Pack name to its item ids. Its keys are the set of packs that UpdatePurchasedList checks
        /// against PlayerPrefs.
        /// </summary>
        private static Dictionary<string, List<string>> packItemDict = new Dictionary<string, List<string>>();
        /// <summary>
        /// Rebuilt from scratch on every GetPurchasedList call. GetAvailabilityMask reads whatever
        /// it held after the last rebuild.
        /// </summary>
        private static List<string> purchasedList = new List<string>();
        /// <summary>
        /// Pack names in YAML order, filled from the 0/1 flags during loading, with duplicates
        /// skipped.
        /// </summary>
        private static List<string> onSalePackList = new List<string>();
        private static List<string> freePackList = new List<string>();
        private static List<string> favoriteSuitPackList = new List<string>();

        private static List<AnimationClip> maleAnimList = new List<AnimationClip>();
        private static List<AnimationClip> femaleAnimList = new List<AnimationClip>();

        /// <summary>
        /// Can be null after Initial. The CurrentStyle getter maps null or empty to the default
        /// style.
        /// </summary>
        private static string currentStyle = DEFAULT_STYLE;
        /// <summary>
        /// Set to true only at the end of Initial and UpdateData, and reset to false by the
        /// CurrentStyle setter.
        /// </summary>
        private static bool _isReady = false;
        private const string DEFAULT_STYLE = "default_b_01";


        // Properties
        public static string CurrentStyle
        {
            // The order matters. UpdateStyleMask first turns a null or empty value into the
            // default style and looks up its mask. IdentifyStyleGender then splits a non-null
            // name. A name missing from STYLE_MASKS throws KeyNotFoundException before the
            // favorites change. The setter leaves isReady false; only a later Initial or
            // UpdateData sets it back to true.
            set
            {
                currentStyle = value;
                _isReady = false;
                UpdateStyleMask();
                IdentifyStyle();
                IdentifyStyleGender();
            }
            get
            {
                // Lets callers and IdentifyStyle treat a cleared style, as Initial leaves it, the
                // same as the default style.
                if (string.IsNullOrEmpty(currentStyle))
                {
                    return DEFAULT_STYLE;
                }
                return currentStyle;
            }
        }

        /// <summary>
        /// False while a style change has not been followed by Initial or UpdateData.
        /// </summary>
        public static bool isReady
        {
            get
            {
                return _isReady;
            }
        }

        // Methods
        public static string GetBundleName(string itemName)
        {
            // Any id that no pack lists, such as the built-in "none" items, falls back to the
            // default style name. Callers therefore always get a pack name that they can look up
            // in the mask tables.
            string bundleName = string.Empty;
            if (allPackItemDict.TryGetValue(itemName, out bundleName))
            {
                return bundleName;
            }
            return DEFAULT_STYLE;
        }

        /// <summary>
        /// Returns the scope bits of the item's pack. For example, an item of a pack whose
        /// ScopeMask is 4 yields 4 | 1 = 5, and an unlisted item yields the default style's scope
        /// with bit 0 set.
        /// </summary>
        public static uint GetScopeMask(string itemName)
        {
            string bundleName = GetBundleName(itemName);
            AvatarCategory item_category = GetAvatarCategoryFromID(itemName);
            // Backgrounds from any pack whose name starts with "mhx" take the union of the scopes
            // of the two named "mhx" packs instead of their own, without the extra bit 0. Both
            // keys must be present in PACK_SCOPE_MASKS.
            if (item_category == AvatarCategory.Background && bundleName.StartsWith("mhx")) {
                return PACK_SCOPE_MASKS["mhx_m_01"] | PACK_SCOPE_MASKS["mhx_f_01"];
            }
            // Adding bit 0 means every item passes FilterByMask when both the style mask and the
            // availability mask contain bit 0, as the default style's seeded values do: 1 & 1 & (x
            // | 1) = 1.
            return PACK_SCOPE_MASKS[bundleName] | 1u;
        }

        /// <summary>
        /// ORs the default style's availability with that of every purchased pack. For example, a
        /// default of 1 plus purchased packs with masks 2 and 4 gives 7. Every name in
        /// purchasedList must have an entry in AVAILABILITY_MASKS, which holds for packs loaded
        /// from the YAML.
        /// </summary>
        public static uint GetAvailabilityMask()
        {
            List<uint> maskList = new List<uint>();
            foreach (string name in purchasedList)
            {
                maskList.Add(AVAILABILITY_MASKS[name]);
            }
            // Starting from the default entry guarantees at least the default bits even when
            // nothing has been bought.
            uint result = AVAILABILITY_MASKS[DEFAULT_STYLE];
            foreach (uint mask in maskList)
            {
                result |= mask;
            }
            return result;
        }

        /// <summary>
        /// Normalizes an empty style to the default so that the lookup, and the IdentifyStyleGender
        /// split that follows in the setter, always get a real key.
        /// </summary>
        private static void UpdateStyleMask()
        {
            if (string.IsNullOrEmpty(currentStyle))
            {
                currentStyle = DEFAULT_STYLE;
            }
            CURRENT_STYLE_MASK = STYLE_MASKS[currentStyle];
        }

        /// <summary>
        /// Keeps, in input order, each name whose scope mask shares at least one bit with both the
        /// current style mask and the availability mask. For example, with style 2 and availability
        /// 3, a pack scope of 2 (3 after bit 0 is added) gives 2 &amp; 3 &amp; 3 = 2 and is kept,
        /// while a pack scope of 4 (5) gives 2 &amp; 3 &amp; 5 = 0 and is dropped.
        /// </summary>
        private static string[] FilterByMask(string[] assetNames)
        {
            // Computed once per call instead of once per name, because it does not depend on the
            // item.
            uint prob = GetAvailabilityMask();
            List<string> result = new List<string>();
            foreach (string name in assetNames)
            {
                uint mask = GetScopeMask(name);
                if ((CURRENT_STYLE_MASK & prob & mask) > 0)
                {
                    result.Add(name);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Order matters. Pack data must be loaded before purchases can be matched to items. The
        /// built-in defaults are seeded before purchased items are added. With the style cleared,
        /// IdentifyStyle fills the favorites from the default-style dictionaries.
        /// </summary>
        public static void Initial()
        {
            Debug.LogWarning("FIXME: Remember to move Mask Dictionary to IAP_information!");
            // Clearing the field, not the property, skips UpdateStyleMask and IdentifyStyleGender;
            // the getter then reports the default style to IdentifyStyle.
            currentStyle=null;
            // Does work only on the first call of the process; later calls reuse the
            // already-filled tables.
            ConvertPackDataToDictionary();
            InitDefaultStyleDictionary();
            CategorizePurchasedItems();
            IdentifyStyle();
            _isReady = true;
        }

        /// <summary>
        /// Meant for use after a purchase. It adds items of newly owned packs to the category
        /// dictionaries and rebuilds the favorites for the current style. It does not reload the
        /// YAML, and it removes nothing that is already categorized.
        /// </summary>
        public static void UpdateData()
        {
            CategorizePurchasedItems();
            IdentifyStyle();
            _isReady = true;
        }

        private static void ConvertPackDataToDictionary()
        {
            // Both tables are empty only before the first successful load, so the YAML is parsed
            // at most once per process.
            if (packItemDict.Count == 0 && allPackItemDict.Count == 0)
            {
                string dataPath = Application.persistentDataPath + "/IAP_information.yaml";
                string result = string.Empty;
                // Loads from Resources, not from the persistent data path built above. The
                // resource must exist as a TextAsset; otherwise the cast yields null and reading
                // text throws.
                TextAsset txtAsset = Resources.Load("IAP_information") as TextAsset;
                result = txtAsset.text;
                    

                    var stringReader = new StringReader(result);

                    var deserializer = new Deserializer();
                    // The YAML document maps onto IAPInfo, with a Packs sequence whose entries map
                    // onto Pack.
                    var IAPInfoData = deserializer.Deserialize<IAPInfo>(stringReader);

                    foreach (var v in IAPInfoData.Packs)
                    {
                        // A duplicate pack name keeps its first item list, and its later entry
                        // still contributes flags and new items.
                        if (!packItemDict.ContainsKey(v.Name))
                        {
                            packItemDict.Add(v.Name, new List<string>(v.Items));
                        }

                        // The Contains checks keep each list free of duplicates when the same name
                        // appears twice.
                        if (v.OnSale == 1 && !onSalePackList.Contains(v.Name))
                        {
                            onSalePackList.Add(v.Name);
                        }

                        if (v.Free == 1 && !freePackList.Contains(v.Name))
                        {
                            freePackList.Add(v.Name);
                        }

                        if (v.FavoriteSuit == 1 && !favoriteSuitPackList.Contains(v.Name))
                        {
                            favoriteSuitPackList.Add(v.Name);
                        }

                        

                        // Existing keys win, so the seeded default style entries are never
                        // overwritten by a pack of the same name.
                        if (!STYLE_MASKS.ContainsKey(v.Name))
                        {
                            STYLE_MASKS.Add(v.Name, v.StyleMask);
                        }

                        if (!PACK_SCOPE_MASKS.ContainsKey(v.Name))
                        {
                            PACK_SCOPE_MASKS.Add(v.Name, v.ScopeMask);
                        }

                        if (!AVAILABILITY_MASKS.ContainsKey(v.Name))
                        {
                            AVAILABILITY_MASKS.Add(v.Name, v.AvailabilityMask);
                        }


                        // An item listed in several packs keeps the first pack as its bundle,
                        // which decides its scope mask and its thumbnail bundle.
                        foreach (var i in v.Items)
                        {
                            if (!allPackItemDict.ContainsKey(i))
                            {
                                allPackItemDict.Add(i, v.Name);
                            }
                        }
                    }

                    ///
                    /// Calculate default pack scope mask here.
                    ///
                    CaculateDefaultPackScopeMask(IAPInfoData.Packs.Length);
            }
        }

        /// <summary>
        /// Sets the default style's scope to 2 raised to (pack count + 1). For example, 3 packs
        /// give 2^4 = 16, binary 10000, which replaces the seeded 15. The power is computed as a
        /// float and cast to uint, which is exact for these powers of two.
        /// </summary>
        private static void CaculateDefaultPackScopeMask(int power)
        {
            float mypow = power + 1f;
            float result = Mathf.Pow(2, mypow);
            Debug.Log("default_b_01 of PACK_SCOPE_MASKS: " + result);
            if (!PACK_SCOPE_MASKS.ContainsKey("default_b_01"))
            {
                PACK_SCOPE_MASKS.Add("default_b_01", (uint)result);
            }
            else 
            {
                PACK_SCOPE_MASKS["default_b_01"] = (uint)result;
            }
        }

        /// <summary>
        /// Returns the live list; an unknown id throws KeyNotFoundException.
        /// </summary>
        public static List<string> GetItemListFromPackID(string id)
        {
            return packItemDict[id];
        }

        /// <summary>
        /// The live dictionary; callers that change it change the pack data seen by every other
        /// method.
        /// </summary>
        public static Dictionary<string, List<string>> GetPackItemDictionary()
        {
            return packItemDict;
        }

        /// <summary>
        /// These return the shared lists themselves, in YAML order.
        /// </summary>
        public static List<string> GetOnSalePackList()
        {
            return onSalePackList;
        }

        public static List<string> GetFreePackList()
        {
            return freePackList;
        }

        public static List<string> GetFavoriteSuitPackList()
        {
            return favoriteSuitPackList;
        }

        /// <summary>
        /// Answers only when the requested gender matches the main character's selected style
        /// gender, or that gender is Uni. For example, asking for male hair while the style gender
        /// is Female returns an empty array. Expression, skin color and favorite suit ids skip the
        /// mask filter; every other category is filtered.
        /// </summary>
        public static string[] GetAssetNames(Gender gender, AvatarCategory avatarPart)
        {
            // Reads selectedStyleGender on every call, so the result follows the latest
            // IdentifyStyleGender.
            if (gender == Gender.Male && (CharacterSystem.MainCharacter.selectedStyleGender == Gender.Male || CharacterSystem.MainCharacter.selectedStyleGender == Gender.Uni))
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    return FilterByMask(maleHairDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    return FilterByMask(maleSuitDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    return FilterByMask(maleAccDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.Favorite)
                {
                    // Union drops ids that appear in more than one favorite dictionary and keeps
                    // the order of first appearance: hair, then suits, then accessories.
                    return FilterByMask(maleHairDictFavorite.Keys.Union(maleSuitDictFavorite.Keys.Union(maleAccDictFavorite.Keys)).ToArray());
                }
                else if (avatarPart == AvatarCategory.Expression)
                {
                    return expressionDict.Keys.ToArray();
                }
                else if (avatarPart == AvatarCategory.SkinColor)
                {
                    return skinColorDict.Keys.ToArray();
                }
                else if (avatarPart == AvatarCategory.Background)
                {
                    return FilterByMask(backgroundDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.Animation)
                {
                    return FilterByMask(maleAnimationDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.FavoriteHair)
                {
                    return FilterByMask(maleHairDictFavorite.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.FavoriteSuit)
                {
                    // Favorite suits are returned as stored, even when other categories would be
                    // filtered out by the masks.
                    return maleSuitDictFavorite.Keys.ToArray();
                }
            }
            else if (gender == Gender.Female &&(CharacterSystem.MainCharacter.selectedStyleGender == Gender.Female || CharacterSystem.MainCharacter.selectedStyleGender == Gender.Uni))
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    return FilterByMask(femaleHairDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    return FilterByMask(femaleSuitDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    return FilterByMask(femaleAccDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.Favorite)
                {
                    return FilterByMask(femaleHairDictFavorite.Keys.Union(femaleSuitDictFavorite.Keys.Union(femaleAccDictFavorite.Keys)).ToArray());
                }
                else if (avatarPart == AvatarCategory.Expression)
                {
                    return expressionDict.Keys.ToArray();
                }
                else if (avatarPart == AvatarCategory.SkinColor)
                {
                    return skinColorDict.Keys.ToArray();
                }
                else if (avatarPart == AvatarCategory.Background)
                {
                    return FilterByMask(backgroundDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.Animation)
                {
                    return FilterByMask(femaleAnimationDict.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.FavoriteHair)
                {
                    return FilterByMask(femaleHairDictFavorite.Keys.ToArray());
                }
                else if (avatarPart == AvatarCategory.FavoriteSuit)
                {
                    return femaleSuitDictFavorite.Keys.ToArray();
                }
            }
            // Reached for a gender mismatch or an unhandled category, such as None.
            return new string[0];
        }

        /// <summary>
        /// Background clears the one shared dictionary whichever gender is passed, and categories
        /// other than the five listed do nothing. Purchased items return on the next UpdateData.
        /// Built-in hair and suit defaults are added only by the one-time block in
        /// InitDefaultStyleDictionary, so clearing them here removes them for the rest of the
        /// process.
        /// </summary>
        public static void ClearDictionary(Gender gender, AvatarCategory avatarPart)
        {
            if (gender == Gender.Male)
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    maleHairDict.Clear();
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    maleSuitDict.Clear();
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    maleAccDict.Clear();
                }
                else if (avatarPart == AvatarCategory.Animation)
                {
                    maleAnimationDict.Clear();
                }
                else if (avatarPart == AvatarCategory.Background)
                {
                    backgroundDict.Clear();
                }
            }
            else if (gender == Gender.Female)
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    femaleHairDict.Clear();
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    femaleSuitDict.Clear();
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    femaleAccDict.Clear();
                }
                else if (avatarPart == AvatarCategory.Animation)
                {
                    femaleAnimationDict.Clear();
                }
                else if (avatarPart == AvatarCategory.Background)
                {
                    backgroundDict.Clear();
                }
            }
        }

        /// <summary>
        /// Returns the live category dictionary, so additions and removals by the caller change
        /// what GetAssetNames offers. Both genders share the background entry. Unhandled
        /// combinations return null, which callers must check.
        /// </summary>
        public static Dictionary<string, string> GetAllStyleDictionary(Gender gender, AvatarCategory avatarPart)
        {
            if (gender == Gender.Male)
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    return maleHairDict;
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    return maleSuitDict;
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    return maleAccDict;
                }
                else if (avatarPart == AvatarCategory.Animation)
                {
                    return maleAnimationDict;
                }
                else if (avatarPart == AvatarCategory.Background)
                {
                    return backgroundDict;
                }
            }
            else if (gender == Gender.Female)
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    return femaleHairDict;
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    return femaleSuitDict;
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    return femaleAccDict;
                }
                else if (avatarPart == AvatarCategory.Animation)
                {
                    return femaleAnimationDict;
                }
                else if (avatarPart == AvatarCategory.Background)
                {
                    return backgroundDict;
                }
            }
            return null;
        }

        /// <summary>
        /// Built-in items of the default style, only for hair, suits and accessories; every other
        /// combination returns null.
        /// </summary>
        public static Dictionary<string, string> GetDefaultStyleDictionary(Gender gender, AvatarCategory avatarPart)
        {
            if (gender == Gender.Male)
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    return maleHairDictDefaultStyle;
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    return maleSuitDictDefaultStyle;
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    return maleAccDictDefaultStyle;
                }
            }
            else if (gender == Gender.Female)
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    return femaleHairDictDefaultStyle;
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    return femaleSuitDictDefaultStyle;
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    return femaleAccDictDefaultStyle;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the favorite dictionaries, which hold the items of the current style as last
        /// built by IdentifyStyle. Only hair, suits and accessories are handled; anything else
        /// returns null.
        /// </summary>
        public static Dictionary<string, string> GetCurrentStyleDictionary(Gender gender, AvatarCategory avatarPart)
        {
            if (gender == Gender.Male)
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    return maleHairDictFavorite;
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    return maleSuitDictFavorite;
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    return maleAccDictFavorite;
                }
            }
            else if (gender == Gender.Female)
            {
                if (avatarPart == AvatarCategory.Hair)
                {
                    return femaleHairDictFavorite;
                }
                else if (avatarPart == AvatarCategory.Suit)
                {
                    return femaleSuitDictFavorite;
                }
                else if (avatarPart == AvatarCategory.Acc)
                {
                    return femaleAccDictFavorite;
                }
            }
            return null;
        }

        /// <summary>
        /// Classifies an id by its underscore-separated parts. A first part of "M", "F", "skin" or
        /// "K" decides at once; otherwise the fourth part names hair, suit or accessory. For
        /// example, "H_Q3_M_Hr_7501" splits into H, Q3, M, Hr, 7501 and gives Hair, while
        /// "K_B_1000" gives Background. A null id throws, because Split is called on it.
        /// </summary>
        public static AvatarCategory GetAvatarCategoryFromID(string id)
        {
            string[] IDparts = id.Split('_');

            // Split on a non-null string always returns at least one element, so this check always
            // passes.
            if (IDparts.Length > 0)
            {
                string firstIdPart = IDparts[0];
                switch (firstIdPart)
                {
                    case ("M"):
                        return AvatarCategory.Animation;
                    case ("F"):
                        return AvatarCategory.Expression;
                    case ("skin"):
                        return AvatarCategory.SkinColor;
                    case ("K"):
                        return AvatarCategory.Background;
                }
            }

            // Ids with fewer than four parts that match no prefix, such as "X_Y", end as None.
            if (IDparts.Length > 3)
            {
                string avatarPart = IDparts[3];
                if (avatarPart == "Hr") return AvatarCategory.Hair;
                else if (avatarPart == "S") return AvatarCategory.Suit;
                else if (avatarPart == "Acc") return AvatarCategory.Acc;
            }

            return AvatarCategory.None;
        }

        /// <summary>
        /// Uses the same parsing as GetAvatarCategoryFromID. For animations, the second part
        /// decides the gender: "M_F_0038" gives Female, and "M_0001" gives Uni. Expressions, skins
        /// and backgrounds are always Uni. Hair, suit and accessory ids take the gender from the
        /// third part: "A_Q3_F_S_3001" gives Female, and a "B" there, as in "B_Q3_B_Acc_none",
        /// gives Uni.
        /// </summary>
        public static Gender GetGenderFromID(string id)
        {
            string[] IDparts = id.Split('_');

            if (IDparts.Length > 0)
            {
                string firstIdPart = IDparts[0];
                if (firstIdPart == "M")
                {
                    if (IDparts.Length > 1)
                    {
                        string secondIdPart = IDparts[1];
                        if (secondIdPart == "M")
                        {
                            return Gender.Male;
                        }
                        else if (secondIdPart == "F")
                        {
                            return Gender.Female;
                        }
                    }
                    return Gender.Uni;
                }
                else if (firstIdPart == "F")
                {
                    return Gender.Uni;
                }
                else if (firstIdPart == "skin")
                {
                    return Gender.Uni;
                }
                else if (firstIdPart == "K")
                {
                    return Gender.Uni;
                }
            }

            // Only reached when the first part is none of the special prefixes.
            if (IDparts.Length > 3)
            {
                string avatarPart = IDparts[3];
                string genderPart = IDparts[2];
                if (avatarPart == "Hr" || avatarPart == "S" || avatarPart == "Acc")
                {
                    if (genderPart == "M") return Gender.Male;
                    if (genderPart == "F") return Gender.Female;
                }
            }

            return Gender.Uni;
        }

        /// <summary>
        /// Returns null whenever the texture lookup fails; otherwise it wraps the texture in a new
        /// full-size sprite.
        /// </summary>
        public static Sprite GetSpriteFromIDAndCategory(string id, ImageCategory imageCategory)
        {
            Texture2D tex = GetTexture2DFromIDAndCategory(id, imageCategory);
            Sprite spr = null;
            if (tex != null)
            {
                spr = to_sprite(tex);
            }
            return spr;
        }

        /// <summary>
        /// Builds an asset name from the id and the image kind, then tries four sources in order.
        /// First comes Resources with a language suffix, then Resources without it. After that it
        /// tries the loaded asset bundle with the suffixed name, then with the plain name. The
        /// first non-null texture wins. A total miss logs an error and returns null.
        /// </summary>
        public static Texture2D GetTexture2DFromIDAndCategory(string id, ImageCategory imageCategory)
        {
            AvatarCategory avatarCategory = GetAvatarCategoryFromID(id);
            string bundleName = GetBundleName(id);
            string assetName = string.Empty;
            string assetBundleName = string.Empty;
            string uiTypeName = string.Empty;
            bool useLanguageMark = false;

            // For example, id "H_Q3_M_Hr_7501" as a Thumbnail becomes "H_Q3_M_Hr_7501_T" with
            // bundle prefix "thumbnail_". As a Board it becomes "H_Q3_M_Hr_7501_board" and also
            // takes the language suffix. Background sets no UI type, so only the Resources
            // attempts apply to it.
            switch (imageCategory)
            {
                case ImageCategory.Thumbnail:
                    assetName = id + "_T";
                    uiTypeName = "thumbnail_";
                    break;
                case ImageCategory.Board:
                    assetName = id + "_board";
                    uiTypeName = "board";
                    useLanguageMark = true;
                    break;
                case ImageCategory.Banner:
                    assetName = id + "_banner";
                    uiTypeName = "banner";
                    useLanguageMark = true;
                    break;
                case ImageCategory.Button:
                    assetName = id + "_btn";
                    uiTypeName = "btn";
                    useLanguageMark = true;
                    break;
                case ImageCategory.Background:
                    assetName = id;
                    break;
                case ImageCategory.IAPThumbnail:
                    // These two specific ids use a "_P" asset instead of the usual "_T" thumbnail.
                    if (id=="A_Q3_M_S_9992" || id=="A_Q3_F_S_9992")
                    {
                        assetName = id + "_P";
                    }
                    else
                    {
                        assetName = id + "_T";
                    }
                    uiTypeName = "thumbnail_";
                    break;
                case ImageCategory.UILocalization:
                    assetName = id;
                    uiTypeName = "uilocalization_";
                    useLanguageMark = true;
                    break;
            }

            // choose loading resource version by systemLanguage
            string resVersion = "_en";
            // Every Chinese system language variant loads "_zh" resources; all other languages
            // load "_en".
            if (Application.systemLanguage == SystemLanguage.Chinese ||
               Application.systemLanguage == SystemLanguage.ChineseSimplified ||
               Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                resVersion = "_zh";
            }
            string url = "UI/" + assetName;
            Texture2D resultTexture = null;
            // append languageMark
            string urlWithResVersion = url;
            string assetNameWithResVersion = assetName;
            if (useLanguageMark)
            {
                urlWithResVersion = url + resVersion;
                assetNameWithResVersion = assetName + resVersion;
            }

            // Without a language mark, the suffixed path equals the plain path, so this load and
            // the fallback below request the same resource.
            resultTexture = Resources.Load(urlWithResVersion) as Texture2D;

            // if we cannot find texture with resource version, remove resource version and try again.
            if (resultTexture == null)
            {
                // Retried without the suffix, so a language-neutral resource still serves
                // localized image kinds.
                resultTexture = Resources.Load(url) as Texture2D;
            }

            // Bundle lookup needs a UI type; backgrounds never reach it. Thumbnails and
            // localization images use a per-pack bundle, for example "thumbnail_" + the item's
            // pack name.
            if (resultTexture == null && !string.IsNullOrEmpty(uiTypeName) && !string.IsNullOrEmpty(bundleName))
            {
                // Buttons, banners and boards all come from one shared bundle named after the UI
                // type, whatever pack the item is in.
                if (uiTypeName == "btn" || uiTypeName == "banner" || uiTypeName == "board")
                {
                    assetBundleName = uiTypeName;
                }
                else
                {
                    assetBundleName = uiTypeName + bundleName;
                }
                Debug.Log("assetBundleName: " + assetBundleName + " , assetName: " + assetNameWithResVersion);
                // The "as" cast turns a loaded object that is not a Texture2D into null, so the
                // next step is still tried.
                resultTexture = Singleton<LoadAssets>.Instance.GetLoadedAsset(assetBundleName, assetNameWithResVersion) as Texture2D;
            }

            // Same bundle, now with the name without the language suffix. For kinds without a
            // language mark, this repeats the previous request.
            if (resultTexture == null && !string.IsNullOrEmpty(uiTypeName) && !string.IsNullOrEmpty(bundleName))
            {
                if (uiTypeName == "btn" || uiTypeName == "banner" || uiTypeName == "board")
                {
                    assetBundleName = uiTypeName;
                }
                else
                {
                    assetBundleName = uiTypeName + bundleName;
                }
                Debug.Log("assetBundleName: " + assetBundleName + " , assetNameWithUIType: " + assetName);
                resultTexture = Singleton<LoadAssets>.Instance.GetLoadedAsset(assetBundleName, assetName) as Texture2D;
            }

            // The message reports the suffixed names and the last bundle tried, to trace which
            // lookups were attempted.
            if (resultTexture == null)
            {
                Debug.LogError("Can not get texture: [" + assetNameWithResVersion + "] from [assetBundle: " + assetBundleName + "] or [Resources/"+urlWithResVersion+"]");
                return null;
            }
            return resultTexture;
        }

        /// <summary>
        /// Matches the exact runtime type, so subclasses of Texture2D or Sprite fall into the error
        /// branch. A texture becomes a sprite that covers the whole image, with its pivot at the
        /// bottom-left corner and the texture's name. A null argument throws.
        /// </summary>
        public static Sprite to_sprite(UnityEngine.Object in_obj)
        {
            if (in_obj.GetType() == typeof(Texture2D))
            {
                Texture2D texture = (Texture2D)in_obj;
                Sprite in_sprite;
                in_sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                in_sprite.name = in_obj.name;
                return in_sprite;
            }
            else if (in_obj.GetType() == typeof(Sprite))
            {
                return (Sprite)in_obj;
            }
            else
            {
                Debug.LogError("圖片轉型失敗 :" + in_obj.name + "型別為" + in_obj.GetType());
                return null;
            }
        }

        /// <summary>
        /// Refreshes from PlayerPrefs on every call and returns the same shared list instance each
        /// time.
        /// </summary>
        public static List<string> GetPurchasedList() {
            UpdatePurchasedList();
            return purchasedList;
        }
        /// <summary>
        /// A pack counts as purchased only when PlayerPrefs holds the integer 1 under the pack's
        /// name. A missing key or any other value means not owned. The order follows packItemDict's
        /// enumeration.
        /// </summary>
        private static void UpdatePurchasedList()
        {
            ///
            /// Retrieve purchased list.
            ///
            purchasedList.Clear();
            foreach (KeyValuePair<string, List<string>> kvp in packItemDict)
            {
                if (PlayerPrefs.HasKey(kvp.Key) && PlayerPrefs.GetInt(kvp.Key) == 1)
                {
                    if(!purchasedList.Contains(kvp.Key))
                        purchasedList.Add(kvp.Key);
                }
            }
        }
        /// <summary>
        /// Adds every item of every owned pack to its category dictionary, with the pack name as
        /// origin. Owned packs must be present in packItemDict, which holds because the purchased
        /// list is built from its keys.
        /// </summary>
        private static void CategorizePurchasedItems()
        {
            List<string> _purchasedList = GetPurchasedList();
            foreach (string bundleName in _purchasedList)
            {
                List<string> itemListInPack = packItemDict[bundleName];
                foreach (string newId in itemListInPack)
                {
                    CategorizeByID(newId, bundleName);
                }
            }
        }

        /// <summary>
        /// Files one id under its gender and category, keeping the first origin if the id is
        /// already present. Animations go to the male or female dictionary only, so a Uni animation
        /// is dropped. Backgrounds are stored only when the gender is Uni. Expressions, skin colors
        /// and None are ignored.
        /// </summary>
        public static void CategorizeByID(string id, string origin)
        {
            AvatarCategory partType = GetAvatarCategoryFromID(id);
            Gender genderType = GetGenderFromID(id);
            if (partType == AvatarCategory.Animation)
            {
                if (genderType == Gender.Male)
                {
                    if (!maleAnimationDict.ContainsKey(id))
                    {
                        maleAnimationDict.Add(id, origin);
                    }
                }
                else if (genderType == Gender.Female)
                {
                    if (!femaleAnimationDict.ContainsKey(id))
                    {
                        femaleAnimationDict.Add(id, origin);
                    }
                }
            }
            else if (partType == AvatarCategory.Background)
            {

                // Background ids start with "K", which GetGenderFromID always reports as Uni, so
                // this check passes for every background.
                if (genderType == Gender.Uni)
                {
                    if (!backgroundDict.ContainsKey(id))
                    {
                        backgroundDict.Add(id, origin);
                    }
                }
            }
            else
            {
                if (genderType == Gender.Male)
                {
                    if (partType == AvatarCategory.Hair)
                    {
                        if (!maleHairDict.ContainsKey(id))
                        {
                            maleHairDict.Add(id, origin);
                        }
                    }
                    else if (partType == AvatarCategory.Suit)
                    {
                        if (!maleSuitDict.ContainsKey(id))
                        {
                            maleSuitDict.Add(id, origin);
                        }
                    }
                    else if (partType == AvatarCategory.Acc)
                    {
                        if (!maleAccDict.ContainsKey(id))
                        {
                            maleAccDict.Add(id, origin);
                        }
                    }
                }
                else if (genderType == Gender.Female)
                {

                    if (partType == AvatarCategory.Hair)
                    {
                        if (!femaleHairDict.ContainsKey(id))
                        {
                            femaleHairDict.Add(id, origin);
                        }
                    }
                    else if (partType == AvatarCategory.Suit)
                    {
                        if (!femaleSuitDict.ContainsKey(id))
                        {
                            femaleSuitDict.Add(id, origin);
                        }
                    }
                    else if (partType == AvatarCategory.Acc)
                    {
                        if (!femaleAccDict.ContainsKey(id))
                        {
                            femaleAccDict.Add(id, origin);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers every item from the YAML, with its pack as origin, regardless of whether the
        /// pack is owned.
        /// </summary>
        private static void CategorizeEverything()
        {
            foreach (KeyValuePair<string, string> kvp in allPackItemDict)
            {
                CategorizeByID(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Seeds the built-in items of the default style, all with the default style name as
        /// origin. The guarded Adds make repeated calls harmless. The hair, suit and animation
        /// lists are added only once per gender, which keeps the unguarded Adds below from throwing
        /// on a second Initial.
        /// </summary>
        private static void InitDefaultStyleDictionary()
        {
            string testStyle = DEFAULT_STYLE;
            // Append "none" items
            if (!maleHairDict.ContainsKey("H_Q3_B_Hr_none"))
                maleHairDict.Add("H_Q3_B_Hr_none", testStyle);
            if (!maleAccDict.ContainsKey("B_Q3_B_Acc_none"))
                maleAccDict.Add("B_Q3_B_Acc_none", testStyle);
            if (!femaleAccDict.ContainsKey("B_Q3_B_Acc_none"))
                femaleAccDict.Add("B_Q3_B_Acc_none", testStyle);

            // Expression and skin color choices come entirely from the key sets of AvatarTools.
            foreach (string key in AvatarTools.facialExpressionParameters.Keys)
            {
                if (!expressionDict.ContainsKey(key))
                    expressionDict.Add(key, testStyle);
            }
            foreach (string key in AvatarTools.colors.Keys)
            {
                if (!skinColorDict.ContainsKey(key))
                    skinColorDict.Add(key, testStyle);
            }
            // These two backgrounds are always available, independent of purchases.
            if (!backgroundDict.ContainsKey("K_B_1000"))
                backgroundDict.Add("K_B_1000", testStyle);
            if (!backgroundDict.ContainsKey("K_B_1003"))
                backgroundDict.Add("K_B_1003", testStyle);

            // All four must be empty, which holds only on the first run, before any male animation
            // has been categorized. Once the defaults exist, this block is skipped for good.
            if (maleHairDictDefaultStyle.Count == 0 && maleSuitDictDefaultStyle.Count == 0
                && maleAccDictDefaultStyle.Count == 0 && maleAnimationDict.Count == 0)
            {
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7501", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7502", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7504", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7505", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7506", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7507", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7508", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7509", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7510", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7511", testStyle);
                maleHairDictDefaultStyle.Add("H_Q3_M_Hr_7512", testStyle);

                maleSuitDictDefaultStyle.Add("A_Q3_M_S_0005", testStyle);

                maleAnimationDict.Add("M_M_0000", testStyle); // idle
                maleAnimationDict.Add("M_M_0009", testStyle); // miss you

                // The defaults are also merged into the main dictionaries so that GetAssetNames
                // offers them next to purchased items.
                foreach (KeyValuePair<string, string> kvp in maleHairDictDefaultStyle)
                {
                    maleHairDict.Add(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<string, string> kvp in maleSuitDictDefaultStyle)
                {
                    maleSuitDict.Add(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<string, string> kvp in maleAccDictDefaultStyle)
                {
                    maleAccDict.Add(kvp.Key, kvp.Value);
                }
            }

            // Same once-only guard and seeding for the female side, which has no "none" hair
            // entry.
            if (femaleHairDictDefaultStyle.Count == 0 && femaleSuitDictDefaultStyle.Count == 0
                && femaleAccDictDefaultStyle.Count == 0 && femaleAnimationDict.Count == 0)
            {
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7500", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7501", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7502", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7503", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7504", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7505", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7506", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7507", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7508", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7509", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7510", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7511", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7512", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7513", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7514", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7515", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7516", testStyle);
                femaleHairDictDefaultStyle.Add("H_Q3_F_Hr_7517", testStyle);

                femaleSuitDictDefaultStyle.Add("A_Q3_F_S_3001", testStyle);

                femaleAnimationDict.Add("M_F_0000", testStyle); // idle
                femaleAnimationDict.Add("M_F_0038", testStyle); // miss you

                foreach (KeyValuePair<string, string> kvp in femaleHairDictDefaultStyle)
                {
                    femaleHairDict.Add(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<string, string> kvp in femaleSuitDictDefaultStyle)
                {
                    femaleSuitDict.Add(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<string, string> kvp in femaleAccDictDefaultStyle)
                {
                    femaleAccDict.Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Rebuilds all six favorite dictionaries from scratch. Under the default style they become
        /// copies of the default-style dictionaries. Otherwise they hold the hair, suit and
        /// accessory ids of the pack named by CurrentStyle, each mapped to that pack name.
        /// </summary>
        private static void IdentifyStyle()
        {
            Debug.Log("CurrentStyle: " + CurrentStyle);
            // Compares through the getter, so a null or empty style takes this branch.
            if (CurrentStyle == DEFAULT_STYLE)
            {
                maleHairDictFavorite.Clear();
                maleSuitDictFavorite.Clear();
                maleAccDictFavorite.Clear();
                femaleHairDictFavorite.Clear();
                femaleSuitDictFavorite.Clear();
                femaleAccDictFavorite.Clear();

                foreach (KeyValuePair<string, string> kvp in maleHairDictDefaultStyle)
                {
                    maleHairDictFavorite.Add(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<string, string> kvp in maleSuitDictDefaultStyle)
                {
                    maleSuitDictFavorite.Add(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<string, string> kvp in maleAccDictDefaultStyle)
                {
                    maleAccDictFavorite.Add(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<string, string> kvp in femaleHairDictDefaultStyle)
                {
                    femaleHairDictFavorite.Add(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<string, string> kvp in femaleSuitDictDefaultStyle)
                {
                    femaleSuitDictFavorite.Add(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<string, string> kvp in femaleAccDictDefaultStyle)
                {
                    femaleAccDictFavorite.Add(kvp.Key, kvp.Value);
                }
            }
            else
            {
                maleHairDictFavorite.Clear();
                maleSuitDictFavorite.Clear();
                maleAccDictFavorite.Clear();
                femaleHairDictFavorite.Clear();
                femaleSuitDictFavorite.Clear();
                femaleAccDictFavorite.Clear();
                // The current style must be a pack name present in packItemDict; otherwise the
                // lookup throws after the favorites have already been cleared.
                List<string> itemListInPack = packItemDict[CurrentStyle];
                string bundleName = CurrentStyle;
                foreach (string id in itemListInPack)
                {
                    AvatarCategory partType = GetAvatarCategoryFromID(id);
                    Gender genderType = GetGenderFromID(id);
                    // Only hair, suits and accessories can be favorites, so the other categories
                    // are skipped.
                    if (partType == AvatarCategory.Animation || partType == AvatarCategory.Background
                        || partType == AvatarCategory.SkinColor || partType == AvatarCategory.Expression)
                    {
                        continue;
                    }
                    string origin = id;
                    // Uni and None items fall through both branches and are not stored.
                    if (genderType == Gender.Male)
                    {
                        if (partType == AvatarCategory.Hair)
                        {
                            maleHairDictFavorite.Add(origin, bundleName);
                        }
                        else if (partType == AvatarCategory.Suit)
                        {
                            maleSuitDictFavorite.Add(origin, bundleName);
                        }
                        else if (partType == AvatarCategory.Acc)
                        {
                            maleAccDictFavorite.Add(origin, bundleName);
                        }
                    }
                    else if (genderType == Gender.Female)
                    {
                        if (partType == AvatarCategory.Hair)
                        {
                            femaleHairDictFavorite.Add(origin, bundleName);
                        }
                        else if (partType == AvatarCategory.Suit)
                        {
                            femaleSuitDictFavorite.Add(origin, bundleName);
                        }
                        else if (partType == AvatarCategory.Acc)
                        {
                            femaleAccDictFavorite.Add(origin, bundleName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the second underscore-separated part of the style name, matched in lowercase only.
        /// For example, "default_b_01" gives "b", so the selected style gender becomes Uni. A name
        /// with no underscore, or with another second part, leaves the main character's
        /// selectedStyleGender unchanged.
        /// </summary>
        private static void IdentifyStyleGender()
        {
            string[] IDparts = currentStyle.Split('_');
            if (IDparts.Length > 1)
            {
                string sexKey = IDparts[1];
                if (sexKey == "m")
                {
                    CharacterSystem.MainCharacter.selectedStyleGender = Gender.Male;
                }
                else if (sexKey == "f")
                {
                    CharacterSystem.MainCharacter.selectedStyleGender = Gender.Female;
                }
                else if (sexKey == "b")
                {
                    CharacterSystem.MainCharacter.selectedStyleGender = Gender.Uni;
                }
            }
        }
    }

}
