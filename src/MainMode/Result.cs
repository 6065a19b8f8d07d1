/*
 * Runs the end-of-level screen. On Enter, unless coming back from a shop, it works out the star
 * count, decides whether the rate-us button shows, chooses at most one free-prize button (gacha,
 * gacha ball or one specific cosmetic), updates the star total and the selected level, sets the
 * no-ad button and retry text, saves, and plays an intro animation. The order matters:
 * UpdateFreePrize reads the rate button's active state, so UpdateRate must run first, and
 * ResultAnimation uses the prize button chosen just before. The chosen cosmetic's type and name
 * stay in fields until GetFreePrize grants it after a video.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

namespace MainMode {

    public class Result : GState {
        /// <summary>
        /// Star total over maximum, such as "40/90".
        /// </summary>
        const string STAR_FORMAT = "{0}/{1}";

        /***************************** INSPECTOR ******************************/

        [SerializeField]
        private GameObject m_ButtonGacha;
        [SerializeField]
        private GameObject m_ButtonGachaBall;

        [SerializeField]
        private GameObject m_ButtonRateUs;
        
        [SerializeField]
        private GameObject m_ButtonFreeWater;
        [SerializeField]
        private Image m_ButtonFreeWaterImage;
        [SerializeField]
        private TextMeshProUGUI m_ButtonFreeWaterPriceText;

        [SerializeField]
        private GameObject m_ButtonFreeGlass;
        [SerializeField]
        private Image m_ButtonFreeGlassImage;
        [SerializeField]
        private Image m_ButtonFreeGlassFace;
        [SerializeField]
        private TextMeshProUGUI m_ButtonFreeGlassPriceText;

        [SerializeField]
        private GameObject m_ButtonFreePen;
        [SerializeField]
        private Image m_ButtonFreePencilImage;
        [SerializeField]
        private TextMeshProUGUI m_ButtonFreePencilPriceText;

        [SerializeField]
        private GameObject m_ButtonNext;

        [SerializeField]
        private CanvasGroup m_Ribbon;

        /// <summary>
        /// Indexed with the same indices as m_Stars, so this array needs at least as many entries.
        /// </summary>
        [SerializeField]
        private Image[] m_BackgroundStars;
        [SerializeField]
        private CanvasGroup[] m_Stars;

        /// <summary>
        /// Scaled in one after another at the end of the animation, 0.1 seconds apart.
        /// </summary>
        [SerializeField]
        private GameObject[] m_AnimatedTransforms;

        /// <summary>
        /// Used for isWatchedCompleteStars when counting stars.
        /// </summary>
        [SerializeField]
        private Game m_GameState;

        [SerializeField]
        private TextMeshProUGUI m_StarText;
        [SerializeField]
        private TextMeshProUGUI m_retryText;
        [SerializeField]
        private GameObject m_ButtonNoAd;
        
        /****************************** UNITY *******************************/

        Main m_MainMode;

        protected void Awake() {
            m_MainMode = GetComponentInParent<Main>();
        }
        
        /***************************** METHOD *******************************/

        public override void Enter(string stateName) {
            base.Enter(stateName);

            // Coming back from either shop returns early, so the result is not recomputed, the
            // rate counter does not advance, and the animation does not replay.
            switch (stateName) {
                case "Shop Coin" :
                case "Shop Cosmetic" :
                    return;
            }

            int star = GetStar();
            UpdateRate(star);
            UpdateFreePrize(star);
            UpdateStar();
            UpdateSelectedLevel();
            UpdateAd();
            UpdateRetryText(star);
            PlayerData.Instance.Save();
            StartCoroutine(ResultAnimation(star));
        }

        private int GetStar() {
            // Main Mode has its own mechanic
            int star = m_MainMode.GetStarReceived();

            // A two-star finish plus a watched CompleteStar popup counts as three stars on this
            // screen.
            if (star == 2 && m_GameState.isWatchedCompleteStars) {
                star = 3;
            } 

            return star;
        }
        
        private void UpdateRetryText(int star){
            // Below three stars the button reads "RETRY", otherwise "REPLAY".
            if (star < 3) m_retryText.text = "RETRY";
            else m_retryText.text = "REPLAY";
        }

        private void UpdateRate(int star) {
            bool active = false;

            // Counts only for unrated players at or past the configured level. With Repeat 3, the
            // counter goes 0 (shown) to 1, then 2, then 3, which resets it to 0, so the button
            // shows on every third eligible result.
            if ((PlayerData.Instance.isRated == false) && GameController.Instance.level >= Config.Rate.Level) {
                if (PlayerData.Instance.rateCounter == 0) {
                    active = true;
                }

                PlayerData.Instance.rateCounter++;
                if (PlayerData.Instance.rateCounter >= Config.Rate.Repeat) {
                    PlayerData.Instance.rateCounter = 0;
                }
            }

            m_ButtonRateUs.SetActive(active);
        }

        private void UpdateFreePrize(int star) {
            CosmeticDatabase db = CosmeticDatabase.Instance;
            // Depends on UpdateRate having already run during this Enter.
            bool hasRateButton = m_ButtonRateUs.activeSelf;

            // A prize is offered only with enough stars and no rate button on screen.
            bool active = ((star >= Config.FreePrize.MinStar) && (hasRateButton == false));
            // Gacha is the fallback button whenever no other button is picked.
            m_ButtonFreePrize = m_ButtonGacha;

            if (active) {
                eFreePrizeType prizeType = FreePrizeManager.Instance.GetCurrentFreePrizeType();
                
                switch (prizeType) {
                    case eFreePrizeType.Gacha: {
                        m_ButtonFreePrize = m_ButtonGacha;
                        break;
                    }
                    case eFreePrizeType.GachaBall: {
                        m_ButtonFreePrize = m_ButtonGachaBall;
                        break;
                    }
                    default: {
                        //
                        // Check cosmetic database for availability of cosmetics
                        //
                    
                        System.Collections.Generic.List<eFreePrizeType> freeCosmeticTypes = new System.Collections.Generic.List<eFreePrizeType>();
                        freeCosmeticTypes.Add(eFreePrizeType.CosmeticWater);
                        freeCosmeticTypes.Add(eFreePrizeType.CosmeticGlass);
                        freeCosmeticTypes.Add(eFreePrizeType.CosmeticPen);

                        
                        System.Collections.Generic.List<CosmeticWater> waters = new System.Collections.Generic.List<CosmeticWater>(db.Waters);
                        for (int i = 0; i < waters.Count; ++i) {
                            CosmeticWater water = waters[i];
                            if (db.HasWater(water.name) || (water.price < Config.FreePrize.Water)) {
                                // We have this water. Check if limited. 
                                if (db.GetWaterUnlockLimitedDuration(water.name) > 0) {
                                    freeCosmeticTypes.Remove(eFreePrizeType.CosmeticWater);
                                    break;
                                }
                            
                                // Not limited, remove from list and find cosmetic available
                                waters.RemoveAt(i);
                                // Steps back so the item shifted into index i by RemoveAt is
                                // checked next.
                                --i;
                            }
                        }
                        // No candidate waters left, so water cannot be offered.
                        if (waters.Count == 0) {
                            freeCosmeticTypes.Remove(eFreePrizeType.CosmeticWater);
                        }
                        
                        

                        System.Collections.Generic.List<CosmeticGlass> glasses = new System.Collections.Generic.List<CosmeticGlass>(db.Glasses);
                        for (int i = 0; i < glasses.Count; ++i) {
                            CosmeticGlass glass = glasses[i];
                            if (db.HasGlass(glass.name) || (glass.price < Config.FreePrize.Glass)) {
                                // We have this glass. Check if limited. 
                                if (db.GetGlassUnlockLimitedDuration(glass.name) > 0) {
                                    freeCosmeticTypes.Remove(eFreePrizeType.CosmeticGlass);
                                    break;
                                }

                                // Not limited, remove from list and find cosmetic available
                                glasses.RemoveAt(i);
                                --i;
                            }
                        }
                        if (glasses.Count == 0) {
                            freeCosmeticTypes.Remove(eFreePrizeType.CosmeticGlass);
                        }


                        
                        System.Collections.Generic.List<CosmeticPencil> pencils = new System.Collections.Generic.List<CosmeticPencil>(db.Pencils);
                        for (int i = 0; i < pencils.Count; ++i) {
                            CosmeticPencil pencil = pencils[i];
                            if (db.HasPencil(pencil.name) || (pencil.price < Config.FreePrize.Pencil)) {
                                // We have this pencil. Check if limited.
                                if (db.GetPencilUnlockLimitedDuration(pencil.name) > 0) {
                                    freeCosmeticTypes.Remove(eFreePrizeType.CosmeticPen);
                                    break;
                                }
                            
                                // Not limited, remove from list and find cosmetic available
                                pencils.RemoveAt(i);
                                --i;
                            }
                        }
                        if (pencils.Count == 0) {
                            freeCosmeticTypes.Remove(eFreePrizeType.CosmeticPen);
                        }
                                                

                        // With no category left, gacha is offered instead.
                        if (freeCosmeticTypes.Count == 0) {
                            m_ButtonFreePrize = m_ButtonGacha;
                            break;
                        }

                        // If the manager's current type is not available, another available type
                        // is picked with the list's Random extension.
                        if (freeCosmeticTypes.Contains(prizeType) == false) {
                            prizeType = freeCosmeticTypes.Random();
                        }

                        // The chosen item's type and name are stored for GetFreePrize, and its
                        // price, plus a sprite for glass and pencil, go onto the button.
                        switch (prizeType) {
                            case eFreePrizeType.CosmeticWater: {
                                CosmeticWater randomWater = waters.Random();
                                m_ButtonFreePrize = m_ButtonFreeWater;
                                m_FreePrizeType = eFreePrizeType.CosmeticWater;
                                m_FreePrizeName = randomWater.name;
                                m_ButtonFreeWaterPriceText.text = randomWater.GetPrice().ToString();
                                break;
                            }
                            case eFreePrizeType.CosmeticGlass: {
                                CosmeticGlass randomGlass = glasses.Random();
                                m_ButtonFreePrize = m_ButtonFreeGlass;
                                m_FreePrizeType = eFreePrizeType.CosmeticGlass;
                                m_FreePrizeName = randomGlass.name;
                                m_ButtonFreeGlassImage.sprite = randomGlass.LoadGlassSprite();
                                m_ButtonFreeGlassPriceText.text = randomGlass.GetPrice().ToString();
                                break;
                            }
                            case eFreePrizeType.CosmeticPen: {
                                CosmeticPencil randomPencil = pencils.Random();
                                m_ButtonFreePrize = m_ButtonFreePen;
                                m_FreePrizeType = eFreePrizeType.CosmeticPen;
                                m_FreePrizeName = randomPencil.name;
                                m_ButtonFreePencilImage.sprite = randomPencil.LoadSprite();
                                m_ButtonFreePencilPriceText.text = randomPencil.GetPrice().ToString();
                                break;
                            }
                            default: {
                                m_ButtonFreePrize = m_ButtonGacha;
                                break;
                            }
                        }
                        break;
                    }
                }
            }

            // Hides the prize button an earlier result chose, so only the one chosen here can show.
            foreach (GameObject button in new GameObject[] { m_ButtonGacha, m_ButtonGachaBall, m_ButtonFreeWater, m_ButtonFreeGlass, m_ButtonFreePen }) {
                button.SetActive(false);
            }

            // Only the chosen button follows the active flag; the others stay hidden from the loop
            // above.
            if (m_ButtonFreePrize != null) {
                m_ButtonFreePrize.SetActive(active);
            }
        }

        private void UpdateStar() {
            // Uses three stars per level as the maximum, so 40 stars over 30 levels shows "40/90".
            m_StarText.text = string.Format(STAR_FORMAT, 
                PlayerData.Instance.stars, 
                LevelController.Instance.LevelCount * 3
            );
        }

        private void UpdateSelectedLevel() {
            int levelID = GameController.Instance.level;

            // last level, choose the first lock level
            if (levelID >= LevelController.Instance.LevelCount) {
                // Selects level number LevelCount itself.
                PlayerData.Instance.ChooseLevel(LevelController.Instance.LevelCount);
                return;
            }

            // The next level is selected only if its chapter is unlocked; otherwise the selection
            // is left as it was.
            int nextChapterId = LevelController.Instance.GetLevelChapter(levelID + 1);
            bool chapterUnlock = LevelController.Instance.IsChapterUnlocked(nextChapterId);
            if (chapterUnlock) {
                PlayerData.Instance.ChooseLevel(levelID + 1);
            }
        }

        private void UpdateAd() {
            m_ButtonNoAd.SetActive(
                ! PlayerData.Instance.isRemoveAd
            );
        }
 
        private IEnumerator ResultAnimation(int star) {
            // Everything starts hidden at scale zero or alpha zero, then waits one second.
            // m_ButtonFreePrize has already been set by UpdateFreePrize during this Enter.
            m_ButtonFreePrize.transform.localScale = Vector3.zero;
            m_ButtonRateUs.transform.localScale = Vector3.zero;
            m_ButtonNext.transform.localScale = Vector3.zero;
            m_Ribbon.alpha = 0.0f;

            for (int i = 0; i < m_AnimatedTransforms.Length; ++i) {
                m_AnimatedTransforms[i].transform.localScale = Vector3.zero;
            }

            for (int i = 0; i < m_Stars.Length; ++i) {
                m_BackgroundStars[i].color = Color.clear;
                m_Stars[i].alpha = 0.0f;
            }
            
            yield return new WaitForSeconds(1f);

            // animate ribbon
            float startScale = m_Ribbon.transform.localScale.x;
            // The ribbon starts at triple size and shrinks back to its original scale over 0.3
            // seconds while fading in over 0.2 seconds.
            m_Ribbon.transform.localScale = Vector2.one * 3;
            m_Ribbon.transform.DOScale(startScale, 0.3f).SetEase(Ease.InQuad);
            m_Ribbon.DOFade(1f, 0.2f);
            yield return new WaitForSeconds(0.6f);

            // change star color
            for (int i = 0; i < m_Stars.Length; ++i) {
                // Every background slot turns white, but only the first `star` foreground stars
                // pop in, from 2x down to 1x, 0.2 seconds apart, so star must not exceed
                // m_Stars.Length.
                m_BackgroundStars[i].color = Color.white;
            }

            // animate star
            for (int i = 0; i < star; ++i) {
                m_Stars[i].transform.localScale = Vector2.one * 2;
                m_Stars[i].alpha = 1f;
                m_Stars[i].transform.DOScale(1, 0.3f);
                yield return new WaitForSeconds(0.2f);
            }
            
            // animate next button
            yield return new WaitForSeconds(0.9f);
            // At most one of the prize and rate buttons is active, because a shown rate button
            // keeps the prize hidden. The active one pops in, then wiggles forever: one second of
            // pause followed by two ±10 degree punches, looped with SetLoops(-1).
            if (m_ButtonFreePrize.gameObject.activeSelf) {
                
                m_ButtonFreePrize.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack)
                    .OnComplete(() => {

                        Sequence s = DOTween.Sequence();

                        s.AppendInterval(1);
                        s.Append(m_ButtonFreePrize.transform.DOPunchRotation(Vector3.forward * -10f, 0.1f, 10, 1));
                        s.Append(m_ButtonFreePrize.transform.DOPunchRotation(Vector3.forward * 10f, 0.1f, 10, 1));
                        s.SetLoops(-1);
                        s.Play();
                    });
                
                yield return new WaitForSeconds(1f);

            } else if (m_ButtonRateUs.activeSelf) {
                
                m_ButtonRateUs.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack)
                    .OnComplete(() => {

                        Sequence s = DOTween.Sequence();

                        s.AppendInterval(1);
                        s.Append(m_ButtonRateUs.transform.DOPunchRotation(Vector3.forward * -10f, 0.1f, 10, 1));
                        s.Append(m_ButtonRateUs.transform.DOPunchRotation(Vector3.forward * 10f, 0.1f, 10, 1));
                        s.SetLoops(-1);
                        s.Play();
                    });
                
                yield return new WaitForSeconds(1f);
            }

            // The next button pops in after the prize or rate button, or 0.9 seconds after the
            // stars if neither shows.
            m_ButtonNext.transform.DOScale(1f, 0.3f)
                .SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.1f);

            for (int i = 0; i < m_AnimatedTransforms.Length; ++i) {
                m_AnimatedTransforms[i].transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
                yield return new WaitForSeconds(0.1f);
            }
        }

        public void OnButtonGacha() {
            // The gacha popup opens only from the video callback.
            App.ShowVideo(this, () => {
                m_Manager.ShowPopup("Gacha", null);
            });
        }
        public void OnButtonGachaBall() {
            App.ShowVideo(this, () => {
                m_Manager.ShowPopup("GachaBall", null);
            });
        }

        public void OnButtonNext() {
            GameController.Instance.Next();
        }

        public void OnButtonLevel() {
            GameController.Instance.Level();
        }

        public void OnShopCosmetic() {
            m_Manager.Load("Shop Cosmetic");
        }

        public void OnShopCoin() {
            m_Manager.Load("Shop Coin");
        }

        public void OnBuyRemoveAd() {
            // Flags ads as removed and hides the no-ad button at once.
            PlayerData.Instance.isRemoveAd = true;
            UpdateAd();
        }

        public void OnButtonRateUs() {
            App.RateUs(this);
        }

        /// <summary>
        /// Set only when a cosmetic prize is chosen; otherwise they keep their earlier values.
        /// </summary>
        eFreePrizeType m_FreePrizeType;
        string m_FreePrizeName;

        GameObject m_ButtonFreePrize; 

        public void GetFreePrize() {
            App.ShowVideo(this, () => {
                // 86400 seconds is 24 hours, which is the figure the message shows.
                long duration = 86400;
                string message = string.Empty;

                // The button is hidden, the item is equipped and unlocked for the duration, and
                // the data is saved. If no case matches, nothing is granted and the dialog shows
                // an empty message.
                switch (m_FreePrizeType) {
                    case eFreePrizeType.CosmeticGlass: {
                        m_ButtonFreeGlass.SetActive(false);

                        message = "You received a frog!\nwithin: " + duration / 3600 + " hours";
                        PlayerData.Instance.usedGlass = m_FreePrizeName;
                        CosmeticDatabase.Instance.UnlockGlass(m_FreePrizeName, duration);
                        break;
                    }
                    case eFreePrizeType.CosmeticWater: {
                        m_ButtonFreeWater.SetActive(false);
                        
                        message = "You received a ball!\nwithin: " + duration / 3600 + " hours";
                        PlayerData.Instance.usedWater = m_FreePrizeName;
                        CosmeticDatabase.Instance.UnlockWater(m_FreePrizeName, duration);
                        break;
                    }
                    case eFreePrizeType.CosmeticPen: {
                        m_ButtonFreePen.SetActive(false);

                        message = "You received a pencil!\nwithin: " + duration / 3600 + " hours";
                        PlayerData.Instance.usedPencil = m_FreePrizeName;
                        CosmeticDatabase.Instance.UnlockPencil(m_FreePrizeName, duration);
                        break;
                    }
                }

                PlayerData.Instance.Save();
                Popup.OpenAlertDialog("Reward", message, "OK", null);
            });
        }
    }

}
