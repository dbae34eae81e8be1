/*
 * Tests pack listing, style and scope masks, and id parsing in StyleManager, plus the localized
 * texts in Message. Each test first saves purchased pack ids in PlayerPrefs and then calls Start,
 * so the lists built by StyleManager.Initial already include those purchases. Queries then go
 * through GetAssetNames under whichever CurrentStyle the test sets. The constructor resets
 * StyleManager, so no test sees the purchases or pack tables of an earlier one.
 */
using DralaTra;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J28: StyleManager (the packs of Resources IAP_information, masks, purchased packs, categories and
// genders from ids) and the Message texts.
public class StylePacksTests : StandInTest
{
	public StylePacksTests()
	{
		// StyleManager keeps its dictionaries for the life of the process: a new run starts them afresh.
		SingleScene.Fresh(typeof(StyleManager));
	}

	/// <summary>
	/// Each purchased id is saved as the int 1 under its own key, and this must happen before
	/// Initial runs; calling this again within the same test would create a second character.
	/// </summary>
	static void Start(Gender gender, params string[] purchased)
	{
		foreach (string pack in purchased) PlayerPrefs.SetInt(pack, 1);
		StyleManager.Initial();
		CharacterSystem.CreateCharacter(gender);
		StyleManager.CurrentStyle = null;	// as AvatarTools does for a new figure
	}

	[Fact]
	public void PurchasedPacksAddTheirItemsAndAPacksStyleShowsOnlyItsOwn()
	{
		Start(Gender.Male, "mhx_m_01");
		// The free packs are listed even though none of them is in purchased.
		Assert.Equal(new[] { "galvorio_b_01", "galvorio_b_02", "galvorio_b_03" }, StyleManager.GetFreePackList());
		Assert.Equal(new[] { "mhx_m_01" }, StyleManager.GetPurchasedList());
		string[] hair = StyleManager.GetAssetNames(Gender.Male, AvatarCategory.Hair);
		Assert.Contains("H_Q3_M_Hr_7501", hair);
		Assert.Contains("H_Q3_M_Hr_7701", hair);
		Assert.DoesNotContain("H_Q3_M_Hr_7601", hair);

		// Choosing a pack's style also sets the character's selectedStyleGender, as the next
		// assertion checks, and it narrows every category to that pack's items only, so the other
		// gender's hair list comes back empty.
		StyleManager.CurrentStyle = "mhx_m_01";
		Assert.Equal(Gender.Male, CharacterSystem.MainCharacter.selectedStyleGender);
		Assert.Equal(new[] { "H_Q3_M_Hr_7701" }, StyleManager.GetAssetNames(Gender.Male, AvatarCategory.Hair));
		Assert.Equal(new[] { "A_Q3_M_S_9992" }, StyleManager.GetAssetNames(Gender.Male, AvatarCategory.FavoriteSuit));
		Assert.Empty(StyleManager.GetAssetNames(Gender.Female, AvatarCategory.Hair));
	}

	[Fact]
	public void MasksFilterByStyleAvailabilityAndScope()
	{
		Start(Gender.Female, "galvorio_b_01", "mhx_f_01");
		// The default pack's scope is the bit above all packs; an item of no pack is the default pack's.
		Assert.Contains("Log: default_b_01 of PACK_SCOPE_MASKS: 64", Logs);
		// 65 is the default bit 64 combined with bit 1, so an id that no pack lists falls under
		// the default pack's scope.
		Assert.Equal(65u, StyleManager.GetScopeMask("unknown"));
		// The default style shows every owned item but the mhx backgrounds, whose scope lacks its bit.
		Assert.Equal(new[] { "K_B_1000", "K_B_1003" }, StyleManager.GetAssetNames(Gender.Female, AvatarCategory.Background));
		StyleManager.CurrentStyle = "mhx_f_01";
		Assert.Equal(new[] { "K_B_2002" }, StyleManager.GetAssetNames(Gender.Female, AvatarCategory.Background));
		StyleManager.CurrentStyle = "galvorio_b_01";
		Assert.Equal(new[] { "H_Q3_F_Hr_7601" }, StyleManager.GetAssetNames(Gender.Female, AvatarCategory.Hair));
		// Items already listed stay hidden once their pack is no longer purchased.
		PlayerPrefs.DeleteKey("galvorio_b_01");
		// UpdateData rebuilds the lists from PlayerPrefs, so hair that was already listed drops
		// out even while its pack's style is still current.
		StyleManager.UpdateData();
		Assert.Empty(StyleManager.GetAssetNames(Gender.Female, AvatarCategory.Hair));
	}

	[Fact]
	public void APackWhoseScopeHasTheDefaultBitShowsItsItemsInTheDefaultStyleAndItsOwn()
	{
		// Registering IAP_information replaces the pack table for this test with the single pack
		// p, whose ScopeMask 3 reaches one bit beyond its StyleMask 2.
		Assets.Register("IAP_information", new TextAsset("Packs:\n  - { Name: p, OnSale: 1, Free: 0, FavoriteSuit: 0, StyleMask: 2, ScopeMask: 3, AvailabilityMask: 2, Items: [H_Q3_F_Hr_7601] }\n"));
		Start(Gender.Female, "p");
		Assert.Contains("H_Q3_F_Hr_7601", StyleManager.GetAssetNames(Gender.Female, AvatarCategory.Hair));
		StyleManager.CurrentStyle = "p";
		Assert.Equal(new[] { "H_Q3_F_Hr_7601" }, StyleManager.GetAssetNames(Gender.Female, AvatarCategory.Hair));
	}

	[Fact]
	public void CategoryAndGenderComeFromTheIdsParts()
	{
		// The category comes from the leading parts of an id, and the gender from an M or F part.
		// B, a missing part, or a plain name give Uni, and an id that ends before its category
		// part, such as A_Q3_M, gives None.
		var cases = new[]
		{
			new { Id = "M_F_0000", Category = AvatarCategory.Animation, Gender = Gender.Female },
			new { Id = "M_M_0009", Category = AvatarCategory.Animation, Gender = Gender.Male },
			new { Id = "M_0001", Category = AvatarCategory.Animation, Gender = Gender.Uni },
			new { Id = "F_1001", Category = AvatarCategory.Expression, Gender = Gender.Uni },
			new { Id = "skin_001", Category = AvatarCategory.SkinColor, Gender = Gender.Uni },
			new { Id = "K_B_1000", Category = AvatarCategory.Background, Gender = Gender.Uni },
			new { Id = "H_Q3_M_Hr_7501", Category = AvatarCategory.Hair, Gender = Gender.Male },
			new { Id = "A_Q3_F_S_3001", Category = AvatarCategory.Suit, Gender = Gender.Female },
			new { Id = "B_Q3_B_Acc_none", Category = AvatarCategory.Acc, Gender = Gender.Uni },
			new { Id = "A_Q3_M", Category = AvatarCategory.None, Gender = Gender.Uni },
		};
		foreach (var c in cases)
		{
			Assert.Equal(c.Category, StyleManager.GetAvatarCategoryFromID(c.Id));
			Assert.Equal(c.Gender, StyleManager.GetGenderFromID(c.Id));
		}
	}

	[Fact]
	public void MessageTextsTurnChineseOnStartUnderAnyChineseLanguage()
	{
		Assert.Equal("Yes", Message.OK);
		// The language is restored and Message is reset in finally, so later tests start again
		// from the Yes text.
		SystemLanguage language = Settings.Language;
		Settings.Language = SystemLanguage.ChineseSimplified;
		try
		{
			Message message = Message.Instance;
			// The switch happens only when Message starts on this frame, not when Instance is
			// read.
			Player.Frame();
			Assert.Equal("是", Message.OK);
			Assert.Equal("照片無法辨識，請更換照片重新再試。(Error code:2)", Message.PHOTO_ERROR);
		}
		finally
		{
			Settings.Language = language;
			SingleScene.Fresh(typeof(Message));
		}
	}
}
