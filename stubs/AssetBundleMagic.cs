// Stand-in for AssetBundleMagic (Jacovone): bundles are folders under LocalFolder (data/), read with no network.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Jacovone.AssetBundleMagic
{
    public class AssetBundleMagic
    {
        public class Progress
        {
            internal float value;
            public float GetProgress() => value;
        }

        public static readonly AssetBundleMagic Instance = new AssetBundleMagic();
        public string BundlesBaseUrl;

        static string localFolder;
        public static string LocalFolder { get => localFolder ?? UnityHost.DataPath; set => localFolder = value; }

        static readonly List<Action> pending = new List<Action>();

        static AssetBundleMagic()
        {
            UnityHost.AfterUpdate += () =>
            {
                var run = pending.ToArray();
                pending.Clear();
                foreach (var a in run) try { a(); } catch (Exception e) { UnityHost.Report(e); }
            };
            UnityHost.Resetting += pending.Clear;
        }

        public static void DownloadVersions(Action<string> ok, Action<string> err)
        {
            string dir = LocalFolder;
            pending.Add(() =>
            {
                if (Directory.Exists(dir))
                    ok(string.Join(",", Array.ConvertAll(Directory.GetDirectories(dir), Path.GetFileName)));
                else
                    err("versions not found in " + dir);
            });
        }

        /// <summary>
        /// This stub does nothing here; the real AssetBundleMagic unloads the named bundle.
        /// </summary>
        public static void UnloadBundle(string name, bool unloadAllLoadedObjects) { }

        public static void DownloadUpdatedBundle(string name, Action<Progress> progress, Action<AssetBundle> ok, Action<string> err)
        {
            string dir = Path.Combine(LocalFolder, name);
            pending.Add(() =>
            {
                if (!Directory.Exists(dir)) { err("bundle not found: " + dir); return; }
                // This stub reports progress only once, at 1, where the real library reports it
                // while the download runs.
                progress?.Invoke(new Progress { value = 1f });
                ok(new AssetBundle(dir));
            });
        }
    }
}
