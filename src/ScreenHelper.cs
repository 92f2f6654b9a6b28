/*
 * Groups the display's reported modes by width and height, collects each size's refresh rates in a
 * set, and returns the sizes sorted by width, then height. GetResolutionTable walks
 * Screen.resolutions and tries to fold each mode into an existing entry; if that fails, it adds a
 * new entry. It then sorts the list with ResolutionComparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ScreenHelper {

    public struct Resolution {
        public int width;
        public int height;
        public HashSet<int> supportedRefreshRateTable;


        public Resolution(UnityEngine.Resolution resolution) {
            this.width = resolution.width;
            this.height = resolution.height;
            supportedRefreshRateTable = new HashSet<int>();
            supportedRefreshRateTable.Add(resolution.refreshRate);
        }

        public bool TryAddSupportedRefreshRate(UnityEngine.Resolution resolution) {
            if (resolution.width == this.width && resolution.height == this.height) {
                supportedRefreshRateTable.Add(resolution.refreshRate);
                return true;
            } else {
                return false;
            }
        }
    }

    private class ResolutionComparer : IComparer<Resolution> {

        /// <summary>
        /// Width decides first and height breaks ties. Example: 1280×1024 sorts before 1920×1080,
        /// and 1920×1080 before 1920×1200.
        /// </summary>
        public int Compare(Resolution x, Resolution y) {
            if (x.width < y.width) {
                return -1;
            }

            if (y.width < x.width) {
                return 1;
            }

            if (x.height < y.height) {
                return -1;
            }

            if (y.height < x.height) {
                return 1;
            }

            return 0;
        }
    }

    public static Resolution[] GetResolutionTable() {
        List<Resolution> resolution_table = new List<Resolution>();
        var resolution_comparer = new ResolutionComparer();
        foreach (var unity_engine_resolution in Screen.resolutions) {
            // Example: the modes 1920×1080@60, 1280×720@60 and 1920×1080@144 give two entries,
            // 1280×720 with {60} and 1920×1080 with {60, 144}.
            if (TryAddSupportedRefreshRate(resolution_table, unity_engine_resolution)) {
                continue;
            }

            resolution_table.Add(new Resolution(unity_engine_resolution));
        }

        resolution_table.Sort(resolution_comparer);

        return resolution_table.ToArray();
    }

    static private bool TryAddSupportedRefreshRate(
        List<Resolution> resolution_table,
        UnityEngine.Resolution unity_engine_resolution) {
        foreach (var resolution in resolution_table) {
            // The foreach variable is a copy of the struct, but the set inside it is a shared
            // reference, so the added rate reaches the entry in the list.
            if (resolution.TryAddSupportedRefreshRate(unity_engine_resolution)) {
                return true;
            }
        }

        return false;
    }
}
