// Stand-in for the game maker's cross promotion server: lists a few banners (name, link) and "downloads" each as a blank 1x1 PNG into the given folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// In this stub, RequestBanners contacts no server: unless the device is offline, it writes one
/// fixed image per built-in banner into the folder and returns them.
/// </summary>
public static class CrossPromoServer {
    public class Banner {
        public string name, link, path;
    }

    static readonly string[,] banners = { { "banner_horses", "https://example.com/apps/horses" }, { "banner_farm", "https://example.com/apps/farm" } };
    static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mP4DwQACfsD/Wj6HMwAAAAASUVORK5CYII=");

    public static List<Banner> RequestBanners(string appId, string platform, string language, string folder) {
        List<Banner> list = new List<Banner>();
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            UnityEngine.Debug.Log("[CrossPromoServer] offline, no banners for " + appId);
            return list;
        }
        Directory.CreateDirectory(folder);
        for (int i = 0; i < banners.GetLength(0); i++) {
            Banner b = new Banner { name = banners[i, 0], link = banners[i, 1], path = Path.Combine(folder, banners[i, 0] + ".png") };
            File.WriteAllBytes(b.path, png);
            list.Add(b);
        }
        UnityEngine.Debug.Log("[CrossPromoServer] " + list.Count + " banners for " + appId + " (" + platform + ", " + language + ")");
        return list;
    }
}
