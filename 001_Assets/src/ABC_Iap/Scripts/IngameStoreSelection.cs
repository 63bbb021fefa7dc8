/*
 * Fills the detail panel for one store item from IngameStore.GetIapInfos: the screenshot, the
 * title, the purchase buttons and, for limited offers, a countdown. SetData has to run first,
 * because Update and the buy handlers use the id it stores; until then Update returns at once.
 * SetData also scales the panel's side offsets by the screen aspect ratio and hands the same
 * offset to IngameStoreUI.SetScrollOffset. OnPurchase switches the panel to its bought look once
 * IngameStore reports the item purchased.
 */
namespace Store
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    public class IngameStoreSelection : MonoBehaviour
    {
        public RectTransform transformMask;
        public Image screenshot;
        public GameObject bought;
        public GameObject countdown;
        public Text textCountdown;
        public Text textStandard;
        public Text textWithCountdown;
        public Text textBtnBuy;
        public IngameStoreButton btnBuy;
        public Text textBtnBuyCoins;
        public IngameStoreButton btnBuyCoins;
        private string id;
        private float counter;
        /// <summary>
        /// A negative value means the offset is not captured yet. SetData records the panel's
        /// original left offset once, so repeated calls scale from that value and not from an
        /// already scaled one.
        /// </summary>
        private float border = -1f;

        public void SetData(string _id)
        {
            Sprite bottomSprite = null;
            string title = string.Empty;
            string priceString = string.Empty;
            int priceCoins = 0;
            // Starts at TimeSpan.MinValue; if GetIapInfos leaves it there, or sets MaxValue, the
            // item is shown without a countdown.
            TimeSpan offerTime = new TimeSpan(long.MinValue);
            int PurchasedCount = 0;

            if (!IngameStore.GetIapInfos(_id, ref bottomSprite, ref priceString, ref priceCoins, ref title, ref offerTime, ref PurchasedCount))
            {
                Debug.LogError("InagmeStore id not found: " + _id);
                return;
            }

            id = _id;
            RectTransform myRect = (RectTransform)transform;
            if (border < 0)
            {
                border = myRect.offsetMin.x;
            }

            // Divides the width by the width a 4:3 screen of the same height would have. For
            // example, 1920x1080 gives 1920/1440 ≈ 1.33, which the boost above 1 raises to ≈ 1.67,
            // so a border of 100 becomes about 167 on each side.
            float screenRatio = ((float)Screen.width / ((float)Screen.height * 1.3334f));
            if (screenRatio > 1)
            {
                screenRatio *= 1.25f;
            }
            myRect.offsetMin = new Vector2(border * screenRatio, myRect.offsetMin.y);
            myRect.offsetMax = new Vector2(-border * screenRatio, myRect.offsetMax.y);
            IngameStoreUI.SetScrollOffset(border * screenRatio);

            Vector2 maskSize = new Vector2(Mathf.Abs(transformMask.rect.width), Mathf.Abs(transformMask.rect.height));
            screenshot.sprite = bottomSprite;

            // Sizes the screenshot as a square on the mask's longer side, so the image covers the
            // mask in both directions.
            if (maskSize.x > maskSize.y)
            {
                screenshot.rectTransform.sizeDelta = new Vector2(maskSize.x, maskSize.x);
            }
            else
            {
                screenshot.rectTransform.sizeDelta = new Vector2(maskSize.y, maskSize.y);
            }

            counter = 0;

            if (offerTime != TimeSpan.MinValue && offerTime != TimeSpan.MaxValue)
            {
                textStandard.gameObject.SetActive(false);
                textWithCountdown.gameObject.SetActive(true);
                textStandard.text = title;
                textWithCountdown.text = title;
                // Hours come from TotalHours, so an offer longer than a day shows, for example,
                // 26:05:09 instead of wrapping; minutes and seconds are the remainder parts.
                textCountdown.text = Mathf.FloorToInt((float)offerTime.TotalHours).ToString("D2") + ":" + offerTime.Minutes.ToString("D2") + ":" + offerTime.Seconds.ToString("D2");
                countdown.SetActive(true);
            }
            else
            {
                textStandard.gameObject.SetActive(true);
                textStandard.text = title;
                textWithCountdown.text = title;
                textWithCountdown.gameObject.SetActive(false);
                countdown.SetActive(false);
            }

            btnBuy.SetData(_id, priceString, priceCoins);
            btnBuyCoins.SetData(_id, priceString, priceCoins);
            // The coin button shows only when the item has a coin price. Both buy buttons hide and
            // the bought marker shows once PurchasedCount is above 0.
            btnBuyCoins.gameObject.SetActive(priceCoins > 0 && !(PurchasedCount > 0));
            btnBuy.gameObject.SetActive(!(PurchasedCount > 0));
            bought.gameObject.SetActive(PurchasedCount > 0);
        }

        void Update()
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            counter += Time.deltaTime;

            if (counter < 1)
            {
                return;
            }
            // Subtracting 1 rather than resetting to 0 keeps the leftover time, so refreshes stay
            // close to one per second even with uneven frames.
            counter--;

            TimeSpan offerTime = IngameStore.GetSpecialOfferTime(id);

            if (offerTime != TimeSpan.MinValue && offerTime != TimeSpan.MaxValue)
            {
                textCountdown.text = Mathf.FloorToInt((float)offerTime.TotalHours).ToString("D2") + ":" + offerTime.Minutes.ToString("D2") + ":" + offerTime.Seconds.ToString("D2");
            }
        }

        public void OnBuy(bool _coins)
        {
            IngameStore.OnBuy(id, _coins);
        }

        public void OnPurchase()
        {
            if (IngameStore.IsPurchased(id))
            {
                textStandard.gameObject.SetActive(true);
                textWithCountdown.gameObject.SetActive(false);
                countdown.SetActive(false);
                btnBuy.gameObject.SetActive(false);
                btnBuyCoins.gameObject.SetActive(false);
                bought.gameObject.SetActive(true);
            }
        }
    }
}
