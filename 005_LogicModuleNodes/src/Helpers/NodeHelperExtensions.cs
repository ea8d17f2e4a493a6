using System;
using System.Globalization;
using System.Resources;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes.Helpers
{
	/// <summary>
	/// Checks, comparisons and the optional Restart/Reinitialize and activation/deactivation ports the nodes share.
	/// </summary>
	public static class NodeHelperExtensions
	{
		/// <summary>
		/// The values of the YES_NO_ENUM type.
		/// </summary>
		public static class YesNoEnum
		{
			public const string Yes = "Yes";
			public const string No = "No";

			public static readonly string[] AllowedValues = { Yes, No };
		}

		/// <summary>
		/// The deactivation actions; the Pause ones only where the node can pause.
		/// </summary>
		private static readonly string[] DeactivateActions = { "Abort", "AbortAndSend", "Finish" };
		private static readonly string[] DeactivateActionsWithPause = { "Abort", "AbortAndSend", "Pause", "PauseAndSend", "Finish" };

		public static void ThrowIfNull<T>(this T value, string name)
			where T : class
		{
			if (value == null)
			{
				throw new ArgumentNullException(name);
			}
		}

		/// <summary>
		/// True when the two values differ by at most epsilon.
		/// </summary>
		public static bool IsCloseTo(this double value, double other, double epsilon = 1e-14)
		{
			return Math.Abs(value - other) <= epsilon;
		}

		/// <summary>
		/// Localizes a numbered port name (prefix and number, e.g. RoomSwitch2) as the prefix's text and the number;
		/// null when the key is no such name.
		/// </summary>
		public static string LocalizePrefix(this ResourceManager resourceManager, CultureInfo cultureInfo, string prefix, string key)
		{
			int number;
			if (key.Length <= prefix.Length || !key.StartsWith(prefix, StringComparison.Ordinal)
				|| !int.TryParse(key.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out number))
			{
				return null;
			}
			return (resourceManager.GetString(prefix, cultureInfo) ?? prefix) + " " + number.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Creates the HasRestart and HasReinitialize parameters; each Yes adds its input, No removes it.
		/// </summary>
		public static void CreateRestartAndReinitializeInputs(this IReinitializable node, ITypeService typeService)
		{
			node.HasRestartInput = typeService.CreateEnum("YES_NO_ENUM", "HasRestart", YesNoEnum.AllowedValues, YesNoEnum.No);
			node.HasRestartInput.ValueSet += (sender, args) =>
				node.Restart = YesNoEnum.Yes.Equals(args.NewValue) ? node.Restart ?? typeService.CreateBool("BINARY", "Restart", false) : null;
			node.HasReinitializeInput = typeService.CreateEnum("YES_NO_ENUM", "HasReinitialize", YesNoEnum.AllowedValues, YesNoEnum.No);
			node.HasReinitializeInput.ValueSet += (sender, args) =>
				node.Reinitialize = YesNoEnum.Yes.Equals(args.NewValue) ? node.Reinitialize ?? typeService.CreateBool("BINARY", "Reinitialize", false) : null;
		}

		/// <summary>
		/// Creates the ActivateAction parameter; while it is on, the ActivateValue port of the given type exists.
		/// </summary>
		public static void CreateActivationInputs<T>(this IActivatable<T> node, ITypeService typeService, string typeId, bool activateAction, object activateValue, Action refreshSameType)
			where T : class, IValueObject
		{
			node.ActivateAction = typeService.CreateBool("BINARY", "ActivateAction", activateAction);
			Action update = () =>
			{
				node.ActivateValue = node.ActivateAction.Value ? node.ActivateValue ?? (T)typeService.CreateValueObject(typeId, "ActivateValue", activateValue) : null;
				refreshSameType?.Invoke();
			};
			node.ActivateAction.ValueSet += (sender, args) => update();
			update();
		}

		/// <summary>
		/// Creates the ActivateAction parameter as a Yes/No choice; while it is Yes, the ActivateValue port exists.
		/// </summary>
		public static void CreateYesNoActivationInputs<T>(this IActivatable<EnumValueObject, T> node, ITypeService typeService, string typeId, bool activateAction, object activateValue, Action refreshSameType)
			where T : class, IValueObject
		{
			node.ActivateAction = typeService.CreateEnum("YES_NO_ENUM", "ActivateAction", YesNoEnum.AllowedValues, activateAction ? YesNoEnum.Yes : YesNoEnum.No);
			Action update = () =>
			{
				node.ActivateValue = node.ActivateAction.Value == YesNoEnum.Yes ? node.ActivateValue ?? (T)typeService.CreateValueObject(typeId, "ActivateValue", activateValue) : null;
				refreshSameType?.Invoke();
			};
			node.ActivateAction.ValueSet += (sender, args) => update();
			update();
		}

		/// <summary>
		/// Creates the DeactivateAction parameter; for the ...AndSend actions the DeactivateValue port exists.
		/// </summary>
		public static void CreateDeactivationInputs<T>(this IDeactivatable<T> node, ITypeService typeService, string typeId, string deactivateAction, object deactivateValue, bool withPause, Action refreshSameType)
			where T : class, IValueObject
		{
			node.DeactivateAction = typeService.CreateEnum(
				withPause ? "DeactivateActionWithPause" : "DeactivateAction", "DeactivateAction",
				withPause ? DeactivateActionsWithPause : DeactivateActions, deactivateAction);
			Action update = () =>
			{
				node.DeactivateValue = node.DeactivateAction.Value.EndsWith("AndSend", StringComparison.Ordinal)
					? node.DeactivateValue ?? (T)typeService.CreateValueObject(typeId, "DeactivateValue", deactivateValue) : null;
				refreshSameType?.Invoke();
			};
			node.DeactivateAction.ValueSet += (sender, args) => update();
			update();
		}
	}
}
