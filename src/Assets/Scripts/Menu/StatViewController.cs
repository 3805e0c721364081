/*
 * Draws four stat bars (speed, stamina, jump, shoot), each built from three fill images. The
 * layers are the base value, then base plus the face item bonus, then all of that plus the boot
 * bonus. Start colors the three layers and OnEnable writes the localized stat names. RefreshView
 * maps a Stats object and optional items onto rows through RefreshRow. The order in parts fixes
 * which UI row each stat uses.
 */
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu
{
    public class StatViewController : MonoBehaviour
    {
        /// <summary>
        /// These arrays are indexed by row in the order of parts. statsValues may be shorter, in
        /// which case the extra rows show no number.
        /// </summary>
        public Text[] statsNames;
        public Text[] statsValues;

        public Image[] statsFillerBasic;
        public Image[] statsFillerAdd1; // Medium - Orange
        public Image[] statsFillerAdd2; // Upper - Red

        /// <summary>
        /// Sets the row order for all arrays, and RefreshView and the StatsParts overload of
        /// RefreshRow look up rows here.
        /// </summary>
        StatsParts[] parts = new StatsParts[4]
        {
            StatsParts.Speed,
            StatsParts.Stamina,
            StatsParts.Jump,
            StatsParts.Shoot
        };

        void Start()
        {
            for (int i = 0; i < statsFillerBasic.Length; i++)
            {
                // Null slots are skipped, so the filler arrays may have gaps.
                if (statsFillerBasic[i] != null)
                {
                    statsFillerBasic[i].color = new Color32(242, 227, 148, 255);
                }
            }
            for (int i = 0; i < statsFillerAdd1.Length; i++)
            {
                if (statsFillerAdd1[i] != null)
                {
                    statsFillerAdd1[i].color = new Color32(242, 174, 114, 255);
                }
            }
            for (int i = 0; i < statsFillerAdd2.Length; i++)
            {
                if (statsFillerAdd2[i] != null)
                {
                    statsFillerAdd2[i].color = new Color32(217, 100, 89, 255);
                }
            }
        }

        void OnEnable()
        {
            for (int i = 0; i < parts.Length; i++)
            {
                // Needs statsNames to have at least four entries, and each stat's enum name is its
                // label key.
                statsNames[i].text = AppData.Strings.Labels[parts[i].ToString()];
            }
        }

        public void RefreshRow(int index, int basic, int add1, int add2)
        {
            // Values are on a 0 to 100 scale and the layers are cumulative. With basic 50, add1 10
            // and add2 5 the fills are 0.5, 0.6 and 0.65.
            statsFillerBasic[index].fillAmount = basic / 100f;
            statsFillerAdd1[index].fillAmount = (basic + add1) / 100f;
            statsFillerAdd2[index].fillAmount = (basic + add1 + add2) / 100f;

            // The number shown is the total of all three parts.
            if (statsValues.Length > index)
            {
                statsValues[index].text = string.Empty + (basic + add1 + add2);
            }
        }

        public void RefreshRow(StatsParts stat, int basic, int add1, int add2)
        {
            // A stat that is not in parts falls back to row 0.
            int index = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                if(parts[i] == stat)
                {
                    index = i;
                    break;
                }
            }

            statsFillerBasic[index].fillAmount = basic / 100f;
            statsFillerAdd1[index].fillAmount = (basic + add1) / 100f;
            statsFillerAdd2[index].fillAmount = (basic + add1 + add2) / 100f;

            if (statsValues.Length > index)
            {
                statsValues[index].text = string.Empty + (basic + add1 + add2);
            }
        }

        public void RefreshView(Stats stats, Item face = null, Item boot = null)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                switch (parts[i])
                {
                    case StatsParts.Speed:
                        // A missing item adds 0 to its layer, so that layer's fill equals the one
                        // below it.
                        RefreshRow(i, stats.Speed, face == null ? 0 : face.Speed, boot == null ? 0 : boot.Speed);
                        break;
                    case StatsParts.Stamina:
                        RefreshRow(i, stats.Stamina, face == null ? 0 : face.Stamina, boot == null ? 0 : boot.Stamina);
                        break;
                    case StatsParts.Jump:
                        RefreshRow(i, stats.Jump, face == null ? 0 : face.Jump, boot == null ? 0 : boot.Jump);
                        break;
                    case StatsParts.Shoot:
                        RefreshRow(i, stats.Shoot, face == null ? 0 : face.Shoot, boot == null ? 0 : boot.Shoot);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
