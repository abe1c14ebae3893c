using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// J01: the program starts as its users start it, through the game's own start code.
public class Start
{
	static string Script(string name) => Path.Combine(AppContext.BaseDirectory, "scripts", name);

	/// <summary>A phone with nothing saved yet: its storage is a new folder.</summary>
	static void NewPhone()
	{
		var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Binding.mem_path = Path.Combine(dir, "mem") + "/";
		Binding.sdcard_path = Path.Combine(dir, "sdcard") + "/";
		Directory.CreateDirectory(Binding.mem_path);
		Directory.CreateDirectory(Binding.sdcard_path);
	}

	static (int frame, string text)[] Run(int frames, string script) => Host.Run(frames, File.ReadAllLines(Script(script))).ToArray();

	[Fact]
	public void J01_first_start_downloads_the_data_and_reaches_the_title_menu_and_a_second_start_skips_the_consent()
	{
		NewPhone();
		var screens = Run(400, "title.txt");
		Assert.Contains(screens, s => s.text.StartsWith("ゲームの遊び方"));
		Assert.Contains(screens, s => s.text.Contains("送ってもよろしいですか？"));
		Assert.Contains(screens, s => s.text.StartsWith("データのダウンロードが終了しました。"));
		var title = screens.Last().text;
		Assert.Contains("ＮＥＷ　ＧＡＭＥ", title);
		Assert.Contains("ＣＯＵＮＴＩＮＵＥ", title);
		Assert.Contains("ＬＯＡＤ　ＧＡＭＥ", title);
		// The title asks the sound driver for its music.
		Assert.Equal(0, Slb.SndDrv.play_no[Slb.AudioTable.CH_BGM]);
		// The data and its hash landed on the chosen storage.
		Assert.True(File.Exists(Binding.sdcard_path + "data00.bin"));
		Assert.Equal(16, new FileInfo(Binding.sdcard_path + "data00_hs.bin").Length);

		var again = Run(300, "second-start.txt");
		Assert.DoesNotContain(again, s => s.text != null && (s.text.Contains("送ってもよろしいですか？") || s.text.Contains("ダウンロードします")));
		Assert.Contains("ＮＥＷ　ＧＡＭＥ", again.Last().text);
	}

	[Fact]
	public void J01_data_already_on_the_phone_is_checked_against_the_server_and_kept()
	{
		NewPhone();
		Run(400, "title.txt");
		// The system save is lost, the downloaded data stays: the data is checked, not fetched again.
		File.Delete(Binding.mem_path + "savedata0");
		var screens = Host.Run(400, new[] { "120 tap 480 320", "150 tap 480 570", "300 tap 480 320" }).ToArray();
		Assert.Contains(screens, s => s.text.StartsWith("外部データのバージョンをチェックしています。(1/1)"));
		Assert.DoesNotContain(screens, s => s.text.Contains("ファイルをダウンロードしています"));
		Assert.Contains("ＮＥＷ　ＧＡＭＥ", screens.Last().text);
	}

	[Fact]
	public void J01_cancelling_the_first_download_says_so_and_quits()
	{
		NewPhone();
		var screens = Run(300, "cancel-download.txt");
		Assert.Contains(screens, s => s.text != null && s.text.StartsWith("キャンセルしました。アプリを終了します。"));
		Assert.Null(screens.Last().text);
		Assert.False(File.Exists(Binding.sdcard_path + "data00.bin"));
	}
}
