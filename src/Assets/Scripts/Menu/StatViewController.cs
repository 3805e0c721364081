using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu
{
    public class StatViewController : MonoBehaviour
    {
        public Text[] statsNames;
        public Text[] statsValues;

        public Image[] statsFillerBasic;
        public Image[] statsFillerAdd1; // Medium - Orange
        public Image[] statsFillerAdd2; // Upper - Red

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
                statsNames[i].text = AppData.Strings.Labels[parts[i].ToString()];
            }
        }

        public void RefreshRow(int index, int basic, int add1, int add2)
        {
            statsFillerBasic[index].fillAmount = basic / 100f;
            statsFillerAdd1[index].fillAmount = (basic + add1) / 100f;
            statsFillerAdd2[index].fillAmount = (basic + add1 + add2) / 100f;

            if (statsValues.Length > index)
            {
                statsValues[index].text = string.Empty + (basic + add1 + add2);
            }
        }

        public void RefreshRow(StatsParts stat, int basic, int add1, int add2)
        {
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

        public void RefreshView(Stats stats, Item one = null, Item two = null)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                switch (parts[i])
                {
                    case StatsParts.Speed:
                        RefreshRow(i, stats.Speed, one == null ? 0 : one.Speed, two == null ? 0 : two.Speed);
                        break;
                    case StatsParts.Stamina:
                        RefreshRow(i, stats.Stamina, one == null ? 0 : one.Stamina, two == null ? 0 : two.Stamina);
                        break;
                    case StatsParts.Jump:
                        RefreshRow(i, stats.Jump, one == null ? 0 : one.Jump, two == null ? 0 : two.Jump);
                        break;
                    case StatsParts.Shoot:
                        RefreshRow(i, stats.Shoot, one == null ? 0 : one.Shoot, two == null ? 0 : two.Shoot);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
