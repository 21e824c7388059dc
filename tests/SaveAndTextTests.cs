/*
 * Tests text localisation and the save system through their singletons. The language comes from
 * the SYSTEM_LANGUAGE environment variable, and its table comes from a registered text asset. Text
 * components pick up both the string and the matching font once frames run. Save slots are JSON
 * files named User<n>.ow in SaveFolder. Slot reads them back raw so tests can check what reached
 * the disk. A reflection reset of the singleton makes the next access build fresh state from the
 * file, as on a restart.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using TMPro;
using UnityEngine;
using Xunit;

public class SaveAndTextTests : GameTest
{
	/// <summary>
	/// Key looked up in the language tables; several tests expect GameTitleEnglish for it, with or
	/// without a table for the chosen language.
	/// </summary>
	const string GameTitleKey = "GameTitle";
	const string GameTitleEnglish = "Escape Room";

	[Fact]
	public void Job10_TextIsLocalisedAndFontsSwappedForTheSystemLanguage()
	{
		Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "Russian");
		FontManager fonts = Make<FontManager>("FontManager");
		fonts.RussianFont = MakeFont("Russian");
		fonts.ChineseFont = MakeFont("Chinese");
		fonts.KoreanFont = MakeFont("Korean");
		TextMeshPro title = Make<TextMeshPro>("Title");
		// The tag override field is written by name so that the title looks up GameTitleKey.
		Set(title.gameObject.AddComponent<LocalizeTextMeshPro>(), "_LocalizationTagOverride", GameTitleKey);
		TextMeshPro sign = Make<TextMeshPro>("Sign");
		sign.gameObject.AddComponent<AdjustFontIfNeeded>();
		// Stepping frames lets the components' start-up code run before anything is asserted.
		Frames();
		// No Russian table is registered here, so the text is the English value, while the font is
		// still swapped to the Russian one.
		Assert.Equal(GameTitleEnglish, title.text);
		Assert.Same(fonts.RussianFont, title.font);
		Assert.Same(fonts.RussianFont, sign.font);
	}

	[Fact]
	public void Job10_ALineIsSplitAtItsFirstEqualsSignAndOneWithoutIsSkipped()
	{
		Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "French");
		// "Broken line" has no equals sign and yields no entry; "Sum=1+1=2" splits at its first
		// '=' into key "Sum" and value "1+1=2".
		EngineHost.RegisterAsset("French", new TextAsset("Broken line\nSum=1+1=2\n" + GameTitleKey + "=Jeu"));
		Assert.Equal("1+1=2", LocalizationManager.Instance.Get("Sum"));
		Assert.Equal("Jeu", LocalizationManager.Instance.Get(GameTitleKey));
	}

	[Fact]
	public void Job11_CreditsNameDilatesInHoldsFadesAndGoes()
	{
		TextMeshPro name = Make<TextMeshPro>("CreditsName");
		name.gameObject.AddComponent<CreditsName>();
		Frames();
		// The precision argument of 1 compares to one decimal place, so the dilation only has to
		// be near -1 after start-up.
		Assert.Equal(-1f, name.renderer.material.GetFloat("_FaceDilate"), 1);
		EngineHost.Run(2.6f);
		Assert.Equal(0f, name.renderer.material.GetFloat("_FaceDilate"), 1);
		EngineHost.Run(2.4f);
		// About 5 s in (2.6 s + 2.4 s), the green channel is below half and the dilation is
		// falling again, yet the object still exists.
		Assert.True(name.color.g < 0.5f);
		Assert.True(name.renderer.material.GetFloat("_FaceDilate") < -0.1f);
		// A Unity object converts to false once destroyed, so these two asserts bracket its
		// removal between 5 s and 6.5 s.
		Assert.True(name);
		EngineHost.Run(1.5f);
		Assert.False(name);
	}

	[Fact]
	public void SaveAndText_AMissingKeyGivesNull()
	{
		// An unknown key gives null, not the key itself, while a known key still resolves.
		Assert.Null(LocalizationManager.Instance.Get("NoSuchKey"));
		Assert.Equal(GameTitleEnglish, LocalizationManager.Instance.Get(GameTitleKey));
	}

	[Theory]
	[InlineData("Chinese")]
	[InlineData("French")]
	public void SaveAndText_ALanguageWithoutItsTableFallsBackToEnglish(string inLanguage)
	{
		Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", inLanguage);
		Assert.Equal(GameTitleEnglish, LocalizationManager.Instance.Get(GameTitleKey));
	}

	[Fact]
	public void SaveAndText_AnOutOfRangeSlotKeepsTheCurrentSlot()
	{
		PersistentData.Instance.SetSaveFile(1);
		PersistentData.Instance.StoryProgress = LinearStoryProgress.BedScareStart;
		// Slots 3 and -1 are both rejected, so slot 1 and its in-memory progress stay loaded.
		PersistentData.Instance.SetSaveFile(3);
		PersistentData.Instance.SetSaveFile(-1);
		Assert.Equal(LinearStoryProgress.BedScareStart, PersistentData.Instance.StoryProgress);
		// The change reaches slot 1's file under the JSON name "BathroomRugMoved", and no second
		// file appears for the rejected slots.
		PersistentData.Instance.RugMoved = true;
		Assert.True(Slot(1).GetProperty("BathroomRugMoved").GetBoolean());
		Assert.Single(Directory.GetFiles(SaveFolder));
	}

	[Fact]
	public void SaveAndText_ClearFileDeletesTheSlotAndForgetsItsDataOnlyIfLoaded()
	{
		PersistentData.Instance.SetSaveFile(2);
		PersistentData.Instance.AddScaresSeen("DollOnBed");
		// Clearing a slot that is not loaded leaves the loaded data alone; ClearFile() with no
		// argument clears the loaded slot 2, deleting User2.ow and its data.
		PersistentData.Instance.ClearFile(1);
		Assert.True(PersistentData.Instance.GetScareSeen("DollOnBed"));
		PersistentData.Instance.ClearFile();
		Assert.False(File.Exists(Path.Combine(SaveFolder, "User2.ow")));
		Assert.False(PersistentData.Instance.GetScareSeen("DollOnBed"));
	}

	[Fact]
	public void SaveAndText_AFieldMissingFromTheFileKeepsItsDefault()
	{
		// The file holds only StoryProgress, stored as the enum's name, so every other field must
		// keep its default.
		File.WriteAllText(Path.Combine(SaveFolder, "User1.ow"), "{\"StoryProgress\":\"EnteredBathroom\"}");
		PersistentData.Instance.SetSaveFile(1);
		Assert.Equal(LinearStoryProgress.EnteredBathroom, PersistentData.Instance.StoryProgress);
		Assert.True(PersistentData.Instance.WalkBetweenWaypoints);
		Assert.Empty(PersistentData.Instance.InventoryPrefabs);
		PersistentData.Instance.SetFinalKeyUsed(2);
		// The final-key flags default to three falses; setting index 2 gives false, false, true.
		Assert.Equal(new[] { false, false, true }, PersistentData.Instance.GetFinalKeysUsed());
	}

	[Fact]
	public void SaveAndText_PuzzleStateSurvivesARestart()
	{
		PersistentData.Instance.SetSaveFile(1);
		PersistentData.Instance.UpdatePuzzle(new NamedPuzzle("ClockHands", PuzzleState.Started));
		// Updating the same puzzle name twice replaces its entry, which leaves one element in the
		// saved "Puzzles" array.
		PersistentData.Instance.UpdatePuzzle(new NamedPuzzle("ClockHands", PuzzleState.Completed));
		// Clearing the private static _Instance forces the next Instance access to build a new
		// object, so the reads below must come from the file.
		typeof(PersistentData).GetField("_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		PersistentData.Instance.SetSaveFile(1);
		// The lookup goes by name only: the puzzle's own state is ignored, so ClockHands reads
		// Completed and the unknown ComboLock reads Unstarted.
		Assert.Equal(PuzzleState.Completed, PersistentData.Instance.GetPuzzleState(new NamedPuzzle("ClockHands", PuzzleState.Unstarted)));
		Assert.Equal(PuzzleState.Unstarted, PersistentData.Instance.GetPuzzleState(new NamedPuzzle("ComboLock", PuzzleState.Started)));
		Assert.Equal(1, Slot(1).GetProperty("Puzzles").GetArrayLength());
	}

	JsonElement Slot(int inSlot)
	{
		// Parses the slot's file straight from disk, e.g. slot 1 reads "User1.ow" in SaveFolder.
		return JsonDocument.Parse(File.ReadAllText(Path.Combine(SaveFolder, "User" + inSlot + ".ow"))).RootElement;
	}

	static TMP_FontAsset MakeFont(string inName)
	{
		// A bare named font asset, so that tests can check by reference which font a text
		// received.
		TMP_FontAsset font = new TMP_FontAsset();
		font.name = inName;
		return font;
	}

	/// <summary>
	/// Minimal IPuzzle with a name and state fixed at construction, letting tests feed puzzle
	/// entries to PersistentData without scene objects.
	/// </summary>
	class NamedPuzzle : IPuzzle
	{
		readonly string _Name;
		readonly PuzzleState _State;

		public NamedPuzzle(string inName, PuzzleState inState)
		{
			_Name = inName;
			_State = inState;
		}

		public PuzzleState GetCurrentState()
		{
			return _State;
		}

		public string GetName()
		{
			return _Name;
		}
	}
}
