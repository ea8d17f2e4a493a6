/*
 * Chooses the value editor for a data point from its value type URN. A static table maps each
 * known URN to a creator that receives the model, getter and setter. Create looks up the model's
 * ValueTypeUrn in that table and uses the String editor for a null model or an unknown URN.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;

namespace Selsatia.Sollemex.Core.DataPoints.ValueEditors
{
    /// <summary>
    ///     The value editor factory.
    /// </summary>
    public static class ValueEditorFactory
    {
        /// <summary>
        /// Keys use the dictionary's default ordinal, case-sensitive comparison, so only exact URNs
        /// match. Integer kinds map to NumericDataPointEditor with AllowDecimals off and their
        /// matching .NET type, for example Word to ushort and QWord to ulong. Float uses double
        /// with decimals allowed up to a limit of 16. Binary is the only creator that does not pass
        /// the model to its editor.
        /// </summary>
        private static readonly Dictionary<string, Func<IDataPointModel, Func<object>, Action<object>, IValueEditor>>
            DataPointValueEditors = new Dictionary
                <string, Func<IDataPointModel, Func<object>, Action<object>, IValueEditor>>
                    {
                        {
                            "de.selsatia.schema.valuetypes.Byte",
                            (model, getter, setter) =>
                            new NumericDataPointEditor(typeof (byte), model, getter, setter)
                                {
                                    AllowDecimals = false
                                }
                        },
                        {
                            "de.selsatia.schema.valuetypes.Binary",
                            (model, getter, setter) => new BoolDataPointEditor(getter, setter)
                        },
                        {
                            "de.selsatia.schema.valuetypes.Float",
                            (model, getter, setter) =>
                            new NumericDataPointEditor(typeof (double), model, getter, setter)
                                {
                                    AllowDecimals = true,
                                    DecimalLimit = 16
                                }
                        },
                        {
                            "de.selsatia.schema.valuetypes.Integer",
                            (model, getter, setter) =>
                            new NumericDataPointEditor(typeof (int), model, getter, setter)
                                {
                                    AllowDecimals = false
                                }
                        },
                        {
                            "de.selsatia.schema.valuetypes.Int64",
                            (model, getter, setter) =>
                            new NumericDataPointEditor(typeof (long), model, getter, setter)
                                {
                                    AllowDecimals = false
                                }
                        },
                        {
                            "de.selsatia.schema.valuetypes.Word",
                            (model, getter, setter) =>
                            new NumericDataPointEditor(typeof (ushort), model, getter, setter)
                                {
                                    AllowDecimals = false
                                }
                        },
                        {
                            "de.selsatia.schema.valuetypes.DWord",
                            (model, getter, setter) =>
                            new NumericDataPointEditor(typeof (uint), model, getter, setter)
                                {
                                    AllowDecimals = false
                                }
                        },
                        {
                            "de.selsatia.schema.valuetypes.QWord",
                            (model, getter, setter) =>
                            new NumericDataPointEditor(typeof (ulong), model, getter, setter)
                                {
                                    AllowDecimals = false
                                }
                        },
                        {
                            "de.selsatia.schema.valuetypes.Date",
                            (model, getter, setter) => new DateDataPointEditor(model, getter, setter)
                        },
                        {
                            "de.selsatia.schema.valuetypes.DateTime",
                            (model, getter, setter) => new DateTimeDataPointEditor(model, getter, setter)
                        },
                        {
                            "de.selsatia.schema.valuetypes.Time",
                            (model, getter, setter) => new TimeDataPointEditor(model, getter, setter)
                        },
                        {
                            "de.selsatia.schema.valuetypes.TimeSpan",
                            (model, getter, setter) => new TimeSpanDataPointEditor(model, getter, setter)
                        },
                        {
                            "de.selsatia.schema.valuetypes.String",
                            (model, getter, setter) => new StringDataPointEditor(model, getter, setter)
                        }
                    };

        public static IValueEditor Create(IDataPointModel model, Func<object> getter, Action<object> setter)
        {
            Func<IDataPointModel, Func<object>, Action<object>, IValueEditor> valueEditorCreator;
            // For example, a model with "de.selsatia.schema.valuetypes.Word" gets a ushort numeric
            // editor without decimals, and one with "…valuetypes.word" gets the string editor,
            // since case must match. A null model also gets the string editor, which then skips
            // validation. A null ValueTypeUrn makes TryGetValue throw ArgumentNullException
            // instead of falling back.
            return model != null && DataPointValueEditors.TryGetValue(model.ValueTypeUrn, out valueEditorCreator)
                       ? valueEditorCreator(model, getter, setter)
                       : DataPointValueEditors["de.selsatia.schema.valuetypes.String"](model, getter, setter);
        }
    }
}
