/*
 * Holds English and Polish UI strings in a static table and applies them to labelled text objects
 * and scrollers. Start fills the table, GetTranslation looks a key up for the current language,
 * and TranslateAll rewrites every assigned TextMeshPro label that carries a TranslationKey and
 * every assigned Scroller's text list. Track hazards call GetTranslation directly when building
 * info-board messages. Table and language are static, so they are shared by all instances and
 * survive scene loads; switching language means changing language and calling TranslateAll again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TranslationDictionary : MonoBehaviour
{
    /// <summary>
    /// Its integer value is the index into each string array, so it must match the array order:
    /// English entries come first, Polish second.
    /// </summary>
    public static Language language = Language.English;

    /// <summary>
    /// Keys are stored in upper case because GetTranslation upper-cases whatever it is given; a
    /// lower-case key added here would never be found.
    /// </summary>
    public static Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>();

    [SerializeField]
    private GameObject[] textsToTranslate;

    [SerializeField]
    private Scroller[] scrollersToTranslate;

    // Start is called before the first frame update
    void Start()
    {
        //menu
        dictionary["PLAY"] = new string[] { "Play", "Graj" };
            // Entries are set with the indexer rather than Add, so running Start again in a later
            // scene overwrites the shared static table instead of throwing on duplicate keys.
            dictionary["SETTINGS"] = new string[] { "Settings", "Ustawienia" };
            dictionary["EXIT"] = new string[] { "Exit", "Wyjdź" };

        dictionary["GO"] = new string[] { "Go", "Jedź"};
        dictionary["BACK"] = new string[] { "Back", "Wróć" };

        dictionary["POWER"] = new string[] { "Power", "Moc" };
            dictionary["HANDLING"] = new string[] { "Handling", "Sterowność" };
            dictionary["BRAKING"] = new string[] { "Braking", "Hamowanie" };
            dictionary["DURABILITY"] = new string[] { "Durability", "Wytrzymałość" };

        dictionary["EASY"] = new string[] { "Easy", "Latwy" };
            dictionary["MEDIUM"] = new string[] { "Medium", "Sredni" };
            dictionary["HARD"] = new string[] { "Hard", "Trudny" };

        dictionary["DAY"] = new string[] { "Day", "Dzien" };
            dictionary["NIGHT"] = new string[] { "Night", "Noc" };

        dictionary["BUY"] = new string[] { "Buy", "Kup" };

        //settings
        dictionary["VOLUME"] = new string[] { "Volume", "Głośność" };
            dictionary["MUSIC VOLUME"] = new string[] { "Music Volume", "Głośność Muzyki" };
            dictionary["SIGMA MODE"] = new string[] { "Sigma Mode", "Tryb Sigma" };
            dictionary["LANGUAGE"] = new string[] { "Language", "Język" };
            dictionary["SHOW TUTORIAL"] = new string[] { "Show Tutowial", "Pokaż Poradnik" };

        //pause
        dictionary["PAUSE"] = new string[] { "Pause", "Pauza" };
            dictionary["RESUME"] = new string[] { "Resume", "Wznów" };
            dictionary["RESTART"] = new string[] { "Restart", "Restartuj" };
            dictionary["EXIT TO MENU"] = new string[] { "Exit to Menu", "Wyjdź do Menu" };

        //tutorial
        dictionary["TUTORIAL"] = new string[] { "Tutorial", "Poradnik" };
            dictionary["CONTROLS"] = new string[] { "Controls", "Sterowanie" };
            dictionary["GOAL"] = new string[] { "Goal", "Cel" };
            dictionary["OK"] = new string[] { "Ok", "Ok" };
            dictionary["GOOD LUCK"] = new string[] { "Good luck", "Powodzenia" };

        dictionary["TUTORIAL1"] = new string[] { "-Use W / S or ArrowUp / ArrowDown to accelerate / decelerate\n-Use A / D or ArrowLeft / ArrowRight to steer your car\n-Press Space to pause",
                                                 "-Użyj W / S albo ArrowUp / ArrowDown aby przyśpieszać / hamować\n-Użyj A / D albo ArrowLeft / ArrowRight aby sterować samochodem\n-Wciśnij Spację aby spauzować" };

        dictionary["TUTORIAL2"] = new string[] { "-Be Sigma\n-Drive far\n-Drive dangerously\n-Destroy things\n-Get score by doing all of the above\n-Don't destroy your car (optional)",
                                                 "-Bądź Sigmą\n-Jedź daleko\n-Jedź niebezpiecznie\n-Niszcz rzeczy\n-Zdobywaj wynik za wszystkie z powyższych\n-Nie zniszcz swojego samochodu (opcjonalne)" };

        dictionary["INTERFACE"] = new string[] { "Interface", "Interfejs" };

        dictionary["TUTORIALI1"] = new string[] { "Speed and Gear", "Prędkość i Bieg" };
        dictionary["TUTORIALI2"] = new string[] { "Durability\n(Try to keep it above 0)", "Wytrzymałość\n(Staraj się ją utrzymać powyżej 0)" };
        // Scorer.streakSpeed is read once when Start runs, so this text shows the threshold in
        // effect at that moment.
        dictionary["TUTORIALI3"] = new string[] { "Score Multiplier\n(You can increase it if you are going over "+Scorer.streakSpeed + ")", "Mnożnik Wyniku\n(Możesz go zwiększyć jeśli jedziesz powyżej " + Scorer.streakSpeed + ")" };

        dictionary["TUTORIALI4"] = new string[] { "You can drive on sidewalks", "Możesz wjechać na chodnik" };

        //infoBoard
        dictionary["PICKED UP"] = new string[] { "Picked Up", "Podniesiono" };
            dictionary["SPEED"] = new string[] { "Speed", "Prędkość" };

            dictionary["DESTROYED"] = new string[] { "Destroyed", "Zniszczono" };
            dictionary["SCRATCHED"] = new string[] { "Scratched", "Zarysowano" };

            dictionary["CAR"] = new string[] { "Car", "Samochód" };
            dictionary["OBSTACLE"] = new string[] { "Obstacle", "Przeszkodę" };
            dictionary["CLOSE OVERTAKE"] = new string[] { "Close Overtake", "Bliskie Wyprzedzenie" };
            dictionary["RAN OVER"] = new string[] { "Ran over", "Przejechano" };
            dictionary["HOLE"] = new string[] { "Hole", "przez Dziurę" };

            dictionary["HIGH SPEED"] = new string[] { "High Speed", "Wysoka Prędkość" };

            dictionary["WRONG WAY"] = new string[] { "Wrong Way", "Zła strona" };
            dictionary["RAN THROUGH"] = new string[] { "Ran through", "Przejechano przez" };
            dictionary["RAN THROUGH2"] = new string[] { "Ran through", "Przejechano na" };
            dictionary["CROSSING"] = new string[] { "Crossing", "Przejście" };
            dictionary["RED LIGHT"] = new string[] { "Red light", "Czerwonym" };

        //summary
        dictionary["SCORE"] = new string[] { "Score", "Wynik" };
        dictionary["EARNED"] = new string[] { "Earned", "Zarobiono" };
            dictionary["DISTANCE SCORE"] = new string[] { "Distance score", "Wynik za dystans" };
            dictionary["DANGEROUS DRIVING SCORE"] = new string[] { "Dangerous driving score", "Wynik za niebezpieczną jazdę" };
            dictionary["OBJECTS DESTROYED"] = new string[] { "Objects destroyed", "Zniszczone obiekty" };
            dictionary["TIME"] = new string[] { "Time", "Czas" };
    }

    /// <summary>
    /// Upper-cases the key first, so callers may pass "ran through" and get the entry stored under
    /// RAN THROUGH. Returns null for an unknown key or when the array has no entry at the current
    /// language's index; string concatenation in the callers turns that null into empty text.
    /// </summary>
    public static string GetTranslation(string key)
    {
        key = key.ToUpper();
        if(!dictionary.ContainsKey(key))
        {
            return null;
        }
        if (dictionary[key].Length <= (int) language)
        {
            return null;
        }
        return dictionary[key][(int)language];
    }

    /// <summary>
    /// Must run after Start has filled the table, or every lookup returns null and the existing
    /// texts stay as they are.
    /// </summary>
    public void TranslateAll()
    {
        foreach(GameObject go in textsToTranslate)
        {
            // Objects missing either the TextMeshPro component or a TranslationKey are skipped
            // silently, and a missing translation leaves the label's current text.
            TMPro.TextMeshProUGUI t = go.GetComponent<TMPro.TextMeshProUGUI>();
            if (t == null) 
                continue;
            TranslationKey tk = go.GetComponent<TranslationKey>();
            if (tk == null)
                continue;

            string translatedText = GetTranslation(tk.key);

            if (translatedText != null)
                t.text = translatedText;
        }

        foreach (Scroller s in scrollersToTranslate)
        {
            int i = 0;
            // keys and texts are paired by position; once keys runs out the remaining texts keep
            // their wording, and ResetScroller runs for every scroller regardless.
            foreach (string str in s.texts)
            {
                if (s.keys.Length <= i)
                    break;
                string translatedText = GetTranslation(s.keys[i]);
                if (translatedText != null)
                {
                    s.texts[i] = translatedText;
                }
                i++;
            }
            s.ResetScroller();
        }
    }
}
