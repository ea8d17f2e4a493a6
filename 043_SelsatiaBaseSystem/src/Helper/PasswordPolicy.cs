/*
 * Rates a password held in a SecureString against five regex rules: lowercase, uppercase, digit,
 * special character and a length of at least six. Each rule that matches adds its weight to a
 * score. Length is worth 10 and each character class is worth 1, so the highest possible score is
 * 14. The length rule is also mandatory. IsPasswordPolicyFullfilled and GetWeight both turn that
 * score into a result.
 */
#region using

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;

#endregion

namespace Selsatia.BaseSystem.Helper
{
	public class PasswordPolicy
	{
		private const EnumPassordPolicyState PasswordMinWeight = EnumPassordPolicyState.PoliciesFulfillmentInMiddle;
		private const string LowerCharacter = "[a-z]";
		private const string UpperCharacter = "[A-Z]";
		private const string NumberString = "[0-9]";
		private const string SpecialCharacter = "[@#$%^&+=]";
		/// <summary>
		/// The pattern is not anchored, so it matches any run of six or more non-newline characters
		/// anywhere in the text.
		/// </summary>
		private const string TotalLength = ".{6,}";

		/// <summary>
		/// Only the length rule is tagged MANDATORY; IsMandatoryCondionsFullfilled checks just
		/// those entries.
		/// </summary>
		private readonly Dictionary<string, string> passordPolicyMendatory;
		/// <summary>
		/// Keyed by the same pattern strings as the list below, so the indexer in
		/// MappAllPoliciesToNumber always finds a weight.
		/// </summary>
		private readonly Dictionary<string, byte> passordPolicyWeight;
		private readonly List<string> passwordListOfPolicy;

		public PasswordPolicy()
		{
			this.passwordListOfPolicy = new List<string>
										{
											LowerCharacter,
											UpperCharacter,
											NumberString,
											SpecialCharacter,
											TotalLength
										};

			this.passordPolicyWeight = new Dictionary<string, byte>
											{
												{ TotalLength, 10 },
												{ LowerCharacter, 1 },
												{ UpperCharacter, 1 }, 
												{ NumberString, 1 }, 
												{ SpecialCharacter, 1 }
											};

			this.passordPolicyMendatory = new Dictionary<string, string>
												{
													{ TotalLength, "MANDATORY" }, 
													{ LowerCharacter, "NORMAL" },
													{ UpperCharacter, "NORMAL" }, 
													{ NumberString, "NORMAL" }, 
													{ SpecialCharacter, "NORMAL" }
												};
		}

		/// <summary>
		/// Check if password fulfills password policy.
		/// </summary>
		/// <returns>True, if password policy is applied, else false.</returns>
		public bool IsPasswordPolicyFullfilled(SecureString password)
		{
			var returnValue = false;

			// A score of 12 needs the length rule plus at least two classes. "abcdef" scores 11
			// and fails; "abcde1" scores 12 and passes. An empty password passes the mandatory
			// check but scores 0, so it fails.
			if (this.IsMandatoryCondionsFullfilled(password) && MappAllPoliciesToNumber(password) >= 12)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Get weight of password policy.
		/// There are four posible results:
		/// PoliciesFulfillmentUnknow, PoliciesFulfillmentUnacceptable, PoliciesFulfillmentInMiddle, PoliciesFulfillmentIsGiven
		/// </summary>
		/// <returns>Password policy weight.</returns>
		public EnumPassordPolicyState GetWeight(SecureString password)
		{
			var returnValue = EnumPassordPolicyState.PoliciesFulfillmentUnknow;

			var numberValue = this.MappAllPoliciesToNumber(password);
			// The score is mapped to a state: 13 or more is given, 12 is middle, 1 to 11 is
			// unacceptable, and 0 stays unknown. For example, "Abc123" scores 10+1+1+1=13, "abc"
			// scores 1 and an empty password scores 0.
			if (numberValue >= 13)
			{
				returnValue = EnumPassordPolicyState.PoliciesFulfillmentIsGiven;
			}
			else if (numberValue >= 12)
			{
				returnValue = EnumPassordPolicyState.PoliciesFulfillmentInMiddle;
			}
			else if (numberValue > 0 && numberValue <= 11)
			{
				returnValue = EnumPassordPolicyState.PoliciesFulfillmentUnacceptable;
			}

			return returnValue;
		}

		/// <summary>
		/// Check if all mandatory policies are met.
		/// </summary>
		/// <returns>True, if so, else false.</returns>
		public bool IsMandatoryCondionsFullfilled(SecureString password)
		{
			string stringValue = SecureStringToString(password);

			// An empty password counts as passing here. IsPasswordPolicyFullfilled still rejects
			// it through its score check.
			if (string.IsNullOrEmpty(stringValue))
			{
				//Nothig entered yet.
				return true;
			}

			foreach (KeyValuePair<string, string> policy in this.passordPolicyMendatory)
			{
				if (policy.Value.Equals("MANDATORY"))
				{
					if (!Regex.IsMatch(stringValue, policy.Key))
					{
						return false;
					}
				}
			}

			return true;
		}

		private string SecureStringToString(SecureString secureStringValue)
		{
			IntPtr valuePtr = IntPtr.Zero;
			try
			{
				// A null SecureString makes this call throw. If that happens, valuePtr stays
				// IntPtr.Zero, which FreeBSTR accepts.
				valuePtr = Marshal.SecureStringToBSTR(secureStringValue);
				return Marshal.PtrToStringBSTR(valuePtr);
			}
			finally
			{
				Marshal.FreeBSTR(valuePtr);
			}
		}

		private byte MappAllPoliciesToNumber(SecureString password)
		{
			byte returnValue = 0;

			string stringValue = SecureStringToString(password);

			// Each rule adds its weight at most once, however many times it matches, so the byte
			// sum cannot exceed 14.
			foreach (string policy in this.passwordListOfPolicy)
			{
				if (Regex.IsMatch(stringValue, policy))
				{
					returnValue += this.passordPolicyWeight[policy];
				}
			}

			return returnValue;
		}
	}
}
