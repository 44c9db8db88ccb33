/*
 * Keeps a best score, a music volume, a sound-effects volume and a first-game marker in Unity
 * PlayerPrefs through static members, and draws a score as digit sprites on UI images. Public
 * getters and setters go through private PlayerPrefs wrappers under fixed keys. The Set...Value
 * methods write and then return their argument, so a caller can store a default and assign it in
 * one expression. Digit sprites are loaded once into a static array that every score drawing call
 * shares.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PlayerDate
{
    public class PlayerDataSava : MonoBehaviour
    {
        /// <summary>
        /// Callers of HasKey must pass these same key strings, such as "BGM" or "SoundEffects", to
        /// test whether a value was ever stored.
        /// </summary>
        private const string mHistoryScore = "Score";
        private const string mBGMVolume = "BGM";
        private const string mFirst = "First";
        private const string mSoundEffects = "SoundEffects";

        /// <summary>
        /// Filled on the first score drawing and kept for the rest of the run; index 1 fills an
        /// empty digit position and index d+2 holds the sprite for digit d.
        /// </summary>
        private static Sprite[] mNumberSprites; // var Number sprite Reference

        #region Default Data
        /// <summary>
        /// You get Data Int value
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        private static int GetInt(string Key)
        {
            // PlayerPrefs returns 0 for a key that was never set, so a missing score reads as
            // zero.
            return PlayerPrefs.GetInt(Key);
        }


        /// <summary>
        /// Set Int Value
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        private static void SetInt(string Key, int Value)
        {
            PlayerPrefs.SetInt(Key, Value);
        }


        /// <summary>
        /// Gets float Value
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        private static float GetFloat(string Key)
        {
            // A missing key reads as 0f, so a volume read before any default is written comes back
            // as zero.
            return PlayerPrefs.GetFloat(Key);
        }


        /// <summary>
        /// Set float Value
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        private static void SetFloat(string Key, float Value)
        {
            PlayerPrefs.SetFloat(Key, Value);
        }

        /// <summary>
        /// Set string Value
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        private static void SetStr(string Key, string Value)
        {
            PlayerPrefs.SetString(Key, Value);
        }


        /// <summary>
        /// Is PlayerPrefs Data General
        /// </summary>
        /// <param name="Key"></param>
        private static bool HasPrefsKey(string Key)
        {
            return PlayerPrefs.HasKey(Key);
        }
        #endregion



        #region History Score
        /// <summary>
        /// You get History Score value
        /// </summary>
        /// <returns></returns>
    	public static int HistoryScore
        {
            get
            {
                return GetInt(mHistoryScore);
            }
        }


        /// <summary>
        /// Sets History Score
        /// </summary>
        /// <param name="SetScore"></param>
        public static void SetHistoryScore(int SetScore)
        {
            // Only a higher score is stored: with 120 stored, 95 leaves it unchanged and 150
            // replaces it. Since a missing key reads 0, a score of zero or less is never written.
            int NowHistoryScore = GetInt(mHistoryScore);
            if (NowHistoryScore < SetScore)
            {
                SetInt(mHistoryScore, SetScore);
            }
        }
        #endregion

        #region BGM
        /// <summary>
        /// You get  BGM VolumeScore value
        /// </summary>
        /// <returns></returns>
        public static float BGMVolume
        {
            get
            {
                
                return GetFloat(mBGMVolume);
            }
        }

        /// <summary>
        /// Sets BGM Volume
        /// </summary>
        /// <param name="mVolume"></param>
        public static void SetBGMVolume(float mVolume)
        {
            SetFloat(mBGMVolume, mVolume);
        }

        /// <summary>
        /// Is PlayerPrefs Data General
        /// </summary>
        /// <param name="Key"></param>
        public static bool HasKey(string Key)
        {
            return HasPrefsKey(Key);
        }

        /// <summary>
        /// Sets BGM Volume
        /// </summary>
        /// <param name="Value"></param>
        public static float SetBGMVolumeValue(float Value)
        {
            // Returns what it stored so a default can be written and assigned in one step, for
            // example storing 1 on first launch and putting that same 1 on a slider.
            SetBGMVolume(Value);
            return Value;
        }
        
        #endregion

        #region Sound Effects

        public static void SetSoundEffects(float Volume)
        {
            SetFloat(mSoundEffects, Volume);
        }


        /// <summary>
        /// You get Sound Effects Float value
        /// </summary>
        /// <returns></returns>
        public static float SoundEffects
        {
            get
            {
                return GetFloat(mSoundEffects);
            }
        }

        public static float SetSoundEffectsValue(float Value)
        {
            SetSoundEffects(Value);
            return Value;
        }
        #endregion

        #region Set Frist Game
        /// <summary>
        /// Sets Frist Game Information
        /// </summary>
        public static void SetFristGame()
        {
            // Stores the string "First" under the key "First"; no member of this class reads it
            // back.
            const string mIsFristGame = "First";
            SetStr(mFirst, mIsFristGame);
        }
        #endregion

        #region UI Set Values

        /// <summary>
        /// Score Numbers Change
        /// </summary>
        /// <param name="ScoreVeriable"></param>
        /// <param name="ImagesComponent"></param>
        /// <param name="i"></param>
        private static void ScoreNumbersChange(int ScoreVeriable, Image[] ImagesComponent,int i = 0,bool IsCenter = false)
        {
            // Loads every Sprite under the Resources folder "Numbers" only on the first call; the
            // d+2 mapping below reaches index 11, so at least twelve sprites are needed in the
            // order LoadAll returns them.
            if (mNumberSprites == null)
            {
                Object[] objs = Resources.LoadAll("Numbers", typeof(Sprite));
                mNumberSprites = new Sprite[objs.Length];
                for (int SpriteID = 0; SpriteID < objs.Length; SpriteID++)
                {
                    mNumberSprites[SpriteID] = objs[SpriteID] as Sprite;
                }
            }
            
            // Each character of the decimal text picks a sprite at digit+2, so digit 7 uses index
            // 9. A negative value starts with '-', which int.Parse rejects with a FormatException.
            string NumberStr = ScoreVeriable.ToString();

            // Centered mode uses slots i+1 and i+2: one digit goes into slot i+1 alone, and two
            // digits are split across both slots after each is shifted 38 units left. Three or
            // more digits fall through to the normal layout.
            if(IsCenter == true)
            {
                if (NumberStr.Length == 1)
                {
                    ImagesComponent[i + 1].sprite = mNumberSprites[int.Parse(NumberStr[0].ToString()) + 2];
                    return;
                }
                if (NumberStr.Length == 2)
                {
                    ImagesComponent[i + 1].sprite = mNumberSprites[int.Parse(NumberStr[0].ToString()) + 2];
                    (ImagesComponent[i + 1].transform as RectTransform).anchoredPosition = new Vector2((ImagesComponent[i + 1].transform as RectTransform).anchoredPosition.x-38, (ImagesComponent[i + 1].transform as RectTransform).anchoredPosition.y);
                    (ImagesComponent[i + 2].transform as RectTransform).anchoredPosition = new Vector2((ImagesComponent[i + 2].transform as RectTransform).anchoredPosition.x - 38, (ImagesComponent[i + 2].transform as RectTransform).anchoredPosition.y);
                    ImagesComponent[i + 2].sprite = mNumberSprites[int.Parse(NumberStr[1].ToString()) + 2];
                    return;
                }
            }

            // The normal layout fills three slots from i left to right and puts sprite 1 past the
            // last digit. For 42 with i=0: slot 0 shows 4, slot 1 shows 2, slot 2 gets sprite 1.
            // Digits after the third are not drawn.
            ImagesComponent[i].sprite = mNumberSprites[int.Parse(NumberStr[0].ToString()) + 2];

            if (NumberStr.Length > 1)
            {
                ImagesComponent[i+1].sprite = mNumberSprites[int.Parse(NumberStr[1].ToString()) + 2];
            }
            else
                ImagesComponent[i + 1].sprite = mNumberSprites[1];

            if (NumberStr.Length > 2)
            {
                ImagesComponent[i+2].sprite = mNumberSprites[int.Parse(NumberStr[2].ToString()) + 2];
            }
            else
                ImagesComponent[i + 2].sprite = mNumberSprites[1];

        }
        /// <summary>
        /// ImagesComponent must hold at least i+3 images, since the normal layout writes slots i to
        /// i+2.
        /// </summary>
        public static void ScoreNumbersChanges(int ScoreVeriable, Image[] ImagesComponent,int i =0,bool IsCenter = false)
        {
            ScoreNumbersChange(ScoreVeriable, ImagesComponent, i, IsCenter);
        }


        #endregion
    }
}
