using System;
using System.Collections.Generic;

namespace ARDIDriverFramework
{
	/// <summary>
	/// Applies a chain of steps written as "NAME|arg|arg^NAME|arg", compiled once on first use;
	/// unknown step names are skipped.
	/// </summary>
	public class Transformation
	{
		private class Scaling
		{
			public float InMin;
			public float InMax;
			public float OutMin;
			public float OutMax;

			public Scaling(float imin, float imax, float omin, float omax)
			{
				InMin = imin;
				OutMin = omin;
				InMax = imax;
				OutMax = omax;
			}

			public float Interpolate(float f)
			{
				// Linear map from the input range to the output range, e.g. 0..100 to 4..20 turns
				// 50 into 12; equal InMin and InMax divide by zero.
				return (f - InMin) / (InMax - InMin) * (OutMax - OutMin) + OutMin;
			}
		}

		private class Element
		{
			public enum EleType
			{
				scale,
				match,
				offset,
				lowcut,
				bpoint,
				round,
				signfix
			}

			public Transformation.Element.EleType Function;
			public object Param1;
			public object Param2;

			public void Apply(Transformation T)
			{
				switch (Function)
				{
				case Transformation.Element.EleType.lowcut:
					{
						if (T.FPValue < (float)Param1)
						{
							T.FPValue = 0f;
							T.SValue = "0";
						}
						break;
					}
				case Transformation.Element.EleType.bpoint:
					{
						if (T.FPValue >= (float)Param1)
						{
							T.FPValue = 1f;
							T.SValue = "1";
						}
						else
						{
							T.FPValue = 0f;
							T.SValue = "0";
						}
						break;
					}
				case Transformation.Element.EleType.offset:
					{
						T.FPValue += (float)Param1;
						T.SValue = T.FPValue.ToString();
						break;
					}
				case Transformation.Element.EleType.round:
					{
						T.FPValue = (float)Math.Round((double)T.FPValue, (int)Param1);
						T.SValue = T.FPValue.ToString();
						break;
					}
				case Transformation.Element.EleType.scale:
					{
						T.FPValue = ((Scaling)Param1).Interpolate(T.FPValue);
						T.SValue = T.FPValue.ToString();
						break;
					}
				case Transformation.Element.EleType.match:
					{
						Dictionary<string, string> dictionary = (Dictionary<string, string>)Param1;
						if (dictionary.ContainsKey(T.SValue))
						{
							T.SValue = dictionary[T.SValue];
							// Matched text that is not numeric sets the numeric value to 0 for
							// later steps.
							if (!float.TryParse(T.SValue, out T.FPValue))
							{
								T.FPValue = 0f;
							}
						}
						break;
					}
				case Transformation.Element.EleType.signfix:
					{
						float num = (float)Param1;
						// Treats the scaled value as an unsigned 16-bit word; above 32000 it is
						// read as negative, e.g. 65535 with factor 1 becomes -1, and 6553.5 with
						// factor 10 becomes -0.1.
						int num2 = (int)(T.FPValue * num);
						if (num2 > 32000)
						{
							num2 ^= 32768;
							num2 = -(32768 - num2);
						}
						T.FPValue = (float)num2 / num;
						T.SValue = T.FPValue.ToString();
						break;
					}
				}
			}
		}

		public string Expression;
		private List<Element> Actions = null;
		private float FPValue = float.MinValue;
		private string SValue = "";

		/// <summary>
		/// Forces the next Apply to compile Expression again after it changes.
		/// </summary>
		public void Recompile()
		{
			if (Actions != null)
				this.Actions.Clear ();
			this.Actions = null;
		}

		private void Compile()
		{
			string[] array = Expression.Split('^');
			foreach (string text in array) {
				bool flag = true;
				Element element = new Element ();
				string[] array2 = text.Split('|');
				string text2 = array2 [0].Trim ().ToUpper ();
				switch (text2) {
				case "SCALE":
				case "SCALING":
					element.Function = Element.EleType.scale;
					// Args are in-min, in-max, out-min, out-max, parsed with the current culture's
					// number format.
					element.Param1 = new Scaling (float.Parse (array2 [1].Trim ()), float.Parse (array2 [2].Trim ()), float.Parse (array2 [3].Trim ()), float.Parse (array2 [4].Trim ()));
					break;
				case "LOWCUT":
					element.Function = Element.EleType.lowcut;
					element.Param1 = float.Parse (array2 [1].Trim ());
					break;
				case "BPOINT":
					element.Function = Element.EleType.bpoint;
					element.Param1 = float.Parse (array2 [1].Trim ());
					break;
				case "OFFSET":
					element.Function = Element.EleType.offset;
					element.Param1 = float.Parse (array2 [1].Trim ());
					break;
				case "SIGNFIX":
					element.Function = Element.EleType.signfix;
					element.Param1 = float.Parse (array2 [1].Trim ());
					break;
				case "ROUND":
					element.Function = Element.EleType.round;
					element.Param1 = int.Parse (array2 [1].Trim ());
					break;
				case "MATCH":
					element.Function = Element.EleType.match;
					Dictionary<string, string> dictionary = new Dictionary<string, string> ();
					// Args alternate from-value and to-value; an odd count throws on the last
					// pair, and a repeated from-value throws in Add.
					for (int j = 1; j < array2.Length; j += 2) {
						dictionary.Add (array2 [j], array2 [j + 1]);
					}
					element.Param1 = dictionary;
					break;
				case "BINARY":
					element.Function = Element.EleType.match;
					Dictionary<string, string> dictionary2 = new Dictionary<string, string> ();
					// BINARY is MATCH with fixed keys "0" and "1".
					dictionary2.Add ("0", array2 [1]);
					dictionary2.Add ("1", array2 [2]);
					element.Param1 = dictionary2;
					break;
				default:
					flag = false;
					break;
				}
				if (flag) {
					if (Actions == null)
						Actions = new List<Element> ();
					Actions.Add (element);
				}
			}
		}

		public string Apply(string Incoming)
		{
			if (Actions == null)
				this.Compile ();
			if (Actions == null)
				return Incoming;
			SValue = Incoming;
			// Non-numeric input leaves FPValue at 0, so numeric steps treat it as zero while MATCH
			// still sees the original text.
			float.TryParse (Incoming, out this.FPValue);
			foreach (Element element in Actions) {
				element.Apply (this);
			}
			return SValue;
		}
	}
}
