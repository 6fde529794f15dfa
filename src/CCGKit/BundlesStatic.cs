/*
 * Holds two link strings, one for the start bundle and one for asset bundles.
 */
namespace CCGKit
{
    public class BundlesStatic
    {
        public string StartBundleLink;
        public string AssetBundleLink;
    }
}
