/*
 * Applies a chain of steps to a reading held as text. Expression lists steps separated by '^',
 * each a name followed by '|'-separated arguments, e.g. "SCALE|0|4095|0|100^ROUND|1". The first
 * Apply compiles Expression into Actions, skipping unknown names, and Recompile discards them so
 * the next Apply reads Expression again. During Apply every step works on a shared float and
 * string form of the value, and the string form is returned.
 */
using System;
using System.Collections.Generic;

namespace ARDIDriverFramework
{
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
				// E.g. 0..4095 mapped to 0..100 turns 2048 into about 50.01.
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

			public EleType Function;
			public object Param1;
			public object Param2;

			public void Apply(Transformation T)
			{
				switch (Function)
				{
				case EleType.lowcut:
					{
						// Values below the threshold become 0; other values keep both forms
						// unchanged.
						if (T.FPValue < (float)Param1)
						{
							T.FPValue = 0f;
							T.SValue = "0";
						}
						break;
					}
				case EleType.bpoint:
					{
						// Values at or above the threshold become 1 and all others 0, e.g.
						// BPOINT|0.5 turns 0.5 into 1.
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
				case EleType.offset:
					{
						T.FPValue += (float)Param1;
						T.SValue = T.FPValue.ToString();
						break;
					}
				case EleType.round:
					{
						T.FPValue = (float)Math.Round(T.FPValue, (int)Param1);
						T.SValue = T.FPValue.ToString();
						break;
					}
				case EleType.scale:
					{
						T.FPValue = ((Scaling)Param1).Interpolate(T.FPValue);
						T.SValue = T.FPValue.ToString();
						break;
					}
				case EleType.match:
					{
						Dictionary<string, string> matches = (Dictionary<string, string>)Param1;
						// The match is on the exact string form; unmatched values pass unchanged,
						// and matched text that is not a number leaves the float form at 0.
						if (matches.ContainsKey(T.SValue))
						{
							T.SValue = matches[T.SValue];
							if (!float.TryParse(T.SValue, out T.FPValue))
							{
								T.FPValue = 0f;
							}
						}
						break;
					}
				case EleType.signfix:
					{
						float factor = (float)Param1;
						// Treats the scaled value as an unsigned 16-bit word; above 32000 it is
						// read as negative, e.g. 65535 with factor 1 becomes -1, and 6553.5 with
						// factor 10 becomes -0.1.
						int word = (int)(T.FPValue * factor);
						if (word > 32000)
						{
							word ^= 32768;
							word = -(32768 - word);
						}
						T.FPValue = word / factor;
						T.SValue = T.FPValue.ToString();
						break;
					}
				}
			}
		}

		public string Expression;
		private List<Element> Actions = null;
		/// <summary>
		/// Working state of the current Apply, shared by all steps.
		/// </summary>
		private float FPValue = float.MinValue;
		private string SValue = "";

		public void Recompile()
		{
			if (Actions != null)
				this.Actions.Clear ();
			this.Actions = null;
		}

		private void Compile()
		{
			// Arguments are trimmed before parsing, but step names are also trimmed and
			// case-insensitive, so " scale" and "SCALE" compile alike.
			foreach (string step in Expression.Split('^')) {
				bool known = true;
				Element element = new Element ();
				string[] args = step.Split('|');
				switch (args [0].Trim ().ToUpper ()) {
				case "SCALE":
				case "SCALING":
					element.Function = Element.EleType.scale;
					element.Param1 = new Scaling (float.Parse (args [1].Trim ()), float.Parse (args [2].Trim ()), float.Parse (args [3].Trim ()), float.Parse (args [4].Trim ()));
					break;
				case "LOWCUT":
					element.Function = Element.EleType.lowcut;
					element.Param1 = float.Parse (args [1].Trim ());
					break;
				case "BPOINT":
					element.Function = Element.EleType.bpoint;
					element.Param1 = float.Parse (args [1].Trim ());
					break;
				case "OFFSET":
					element.Function = Element.EleType.offset;
					element.Param1 = float.Parse (args [1].Trim ());
					break;
				case "SIGNFIX":
					element.Function = Element.EleType.signfix;
					element.Param1 = float.Parse (args [1].Trim ());
					break;
				case "ROUND":
					element.Function = Element.EleType.round;
					element.Param1 = int.Parse (args [1].Trim ());
					break;
				case "MATCH":
					element.Function = Element.EleType.match;
					Dictionary<string, string> matches = new Dictionary<string, string> ();
					// Arguments are taken in pairs, e.g. "MATCH|0|Off|1|On" maps "0" to "Off" and
					// "1" to "On"; these keys are not trimmed.
					for (int j = 1; j < args.Length; j += 2) {
						matches.Add (args [j], args [j + 1]);
					}
					element.Param1 = matches;
					break;
				// "BINARY|Off|On" is shorthand for "MATCH|0|Off|1|On".
				case "BINARY":
					element.Function = Element.EleType.match;
					Dictionary<string, string> binaryMatches = new Dictionary<string, string> ();
					binaryMatches.Add ("0", args [1]);
					binaryMatches.Add ("1", args [2]);
					element.Param1 = binaryMatches;
					break;
				default:
					known = false;
					break;
				}
				// If no step is recognised Actions stays null, so Apply returns its input
				// unchanged and compiles again on every call.
				if (known) {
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
			// Non-numeric input leaves the float form at 0, so numeric steps work on 0 while the
			// text is kept until one rewrites it.
			float.TryParse (Incoming, out this.FPValue);
			foreach (Element element in Actions) {
				element.Apply (this);
			}
			return SValue;
		}
	}
}
