/*
 * Custom native template ad access: template id, asset names, per-key text and image bytes, and
 * click and impression recording.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<String> GetAvailableAssetNames();

        String GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
