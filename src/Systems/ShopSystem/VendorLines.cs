/*
 * Asset with a vendor's dialogue text. Each getter wraps one stored string in a new Line tagged
 * with the current speaker.
 */
using UnityEngine;
using Systems.DialogueSystem;

namespace Systems.ShopSystem
{
    [CreateAssetMenu(fileName = "NewVendorLines", menuName = "VendorLines", order = 0)]
    public class VendorLines : ScriptableObject
    {
        [SerializeField] private string beginBuyLine;
        [SerializeField] private string beginSellLine;
        [SerializeField] private string sellLine;
        [SerializeField] private string buyLine;
        [SerializeField] private string noStockLine;
        [SerializeField] private string cantAffordLine;
        [SerializeField] private string returnLine;

        /// <summary>
        /// Runtime-only speaker name set by Vendor.OnEnable. Because it lives on the asset, vendors
        /// that share one asset share whichever name was set last.
        /// </summary>
        private string speaker;

        public Line GetBeginBuyLine() {  return new Line(speaker, beginBuyLine);  }
        public Line GetBeginSellLine() {  return new Line(speaker, beginSellLine);  }
        public Line GetSellLine() { return new Line(speaker, sellLine); }
        public Line GetBuyLine() { return new Line(speaker, buyLine); }
        public Line GetNoStockLine() { return new Line(speaker, noStockLine); }
        public Line GetCantAffordLine() { return new Line(speaker, cantAffordLine); }
        public Line GetReturnLine() { return new Line(speaker, returnLine); }

        public void SetSpeaker(string _speaker) { speaker = _speaker; }
    }
}
