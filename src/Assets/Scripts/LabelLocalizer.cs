/*
 * Applies localized text and the shared font settings to the attached Text whenever it is enabled,
 * then by default removes itself so this happens only once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball
{
	[RequireComponent(typeof(Text))]
	public class LabelLocalizer : MonoBehaviour
	{
		public string labelKey;
		public bool useUpperCase;
		public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Overflow;
		public int maxSize = 50;
		public bool destroyAfterStart = true;
		public bool overrideFont = true;

		void OnEnable ()
		{
			if (!string.IsNullOrEmpty (labelKey)) {
				// labelKey must exist in the Labels dictionary, because a missing key makes the
				// indexer throw.
				GetComponent<Text> ().text = useUpperCase ? AppData.Strings.Labels [labelKey].ToUpper () : AppData.Strings.Labels [labelKey];
			}
			if(overrideFont){
				GetComponent<Text> ().font = AppData.Strings.Font;
			}
			GetComponent<Text> ().lineSpacing = AppData.Strings.LineSpacing;
			GetComponent<Text> ().horizontalOverflow = horizontalOverflow;
			GetComponent<Text> ().supportRichText = false;
			GetComponent<Text> ().resizeTextMaxSize = maxSize;
			
			// Only this component is destroyed, and the Text keeps the values just set.
			if(destroyAfterStart)
				Object.Destroy (this);
		}
	}
}
