/*
 * Localization data made up of a font name, a line spacing and label strings; the Font itself is
 * excluded from JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Allemex.Minifootball
{
	public class Texts
	{
		[JsonIgnore]
		public Font Font { get; set; }
		public string FontName { get; set; }
		public float LineSpacing { get; set; }
		public Dictionary<string, string> Labels {get;set;}
	}
}
