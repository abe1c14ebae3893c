// Stand-in for the phone's native plugin bridge (not rebuilt). Billing answers unpaid, the
// purchase check always reports a cracked install, storage paths point at a writable folder on
// this machine, and the network calls reach nothing: each request is only recorded.
using System;
using System.Collections.Generic;
using System.IO;

public static class Binding
{
	/// <summary>The folder that stands in for the phone's storage; GAME_DATA_DIR overrides it.</summary>
	public static string mem_path = Folder("mem");
	public static string sdcard_path = Folder("sdcard");
	public static string package_name = "game.standin";
	/// <summary>Every call the game made to the plugins, in order, for the host and the tests to read.</summary>
	public static readonly List<string> requests = new List<string>();

	static string Folder(string name)
	{
		var root = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "game-data");
		var path = Path.Combine(root, name) + "/";
		Directory.CreateDirectory(path);
		return path;
	}

	static void Log(string call) => requests.Add(call);

	public static void exe_plugin_init() => Log("exe_plugin_init");
	public static void exe_plugin_end() => Log("exe_plugin_end");
	public static string model_name_get() => "stand-in";
	public static string ver_str_get() => "1.0.0";
	/// <summary>There is no network on this stand-in.</summary>
	public static bool netWorkCheck() => false;
	public static bool sdcard_read_chk() => Directory.Exists(sdcard_path);
	/// <summary>The purchase check: the install is always reported as cracked, so the premium features stay locked.</summary>
	public static int crack_chk() => 1;
	/// <summary>The phone as an xPlay, by the setting XPLAY: closed, or open (its pad slid out); unset, no xPlay.</summary>
	public static int xplay_chk() => Environment.GetEnvironmentVariable("XPLAY") == null ? 0 : 1;
	public static int xplay_key_chk() => Environment.GetEnvironmentVariable("XPLAY") == "open" ? 1 : 0;

	public static void analytics_create() => Log("analytics_create");
	public static void analytics_destroy() => Log("analytics_destroy");
	public static void analytics_send(string category, string action, string label, long value) => Log($"analytics_send {category} {action} {label} {value}");

	/// <summary>Web pages cannot be shown: the request is recorded and the page reported as not opened.</summary>
	public static int jump_web_page2(string url, string err_url) { Log("jump_web_page2 " + url); return -1; }
	public static void news_req(int x, int y) => Log($"news_req {x} {y}");
	public static void news_release() => Log("news_release");
	public static void otoiawase_req(string tag) => Log("otoiawase_req " + tag);

	// Billing: nothing is ever paid, and no points are ever added.
	static int point_max;
	public static void priritec_plugin_init() => Log("priritec_plugin_init");
	public static void priritec_plugin_reset() => Log("priritec_plugin_reset");
	public static void priritec_plugin_end() => Log("priritec_plugin_end");
	public static void priritec_point_max_set(int max) => point_max = max;
	public static void priritec_point_buy() => Log("priritec_point_buy");
	public static void priritec_point_chk() => Log("priritec_point_chk");
	/// <summary>The point dialog is refused at once.</summary>
	public static int priritec_point_dialog() { Log("priritec_point_dialog"); return -1; }
	public static bool priritec_buy_item_chk(string item) { Log("priritec_buy_item_chk " + item); return false; }
	public static int user_priritec_point_add_get() => 0;
	public static void user_priritec_point_update(int point) => Log("user_priritec_point_update " + point);
}
