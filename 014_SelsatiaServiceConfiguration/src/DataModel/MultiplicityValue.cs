/*
 * Holds a collection's multiplicity as text. A null value (from the default constructor) or "*"
 * means unbounded.
 */
using System;

namespace Selsatia.Service.Configuration.DataModel {

public class MultiplicityValue {

    private readonly string multiplicityValue;

    public MultiplicityValue() {}

    public MultiplicityValue(string multiplicityValue) {
	    if (string.IsNullOrEmpty(multiplicityValue)) {
            throw new ArgumentException("multiplicityValue");
	    }
	    this.multiplicityValue = multiplicityValue;
	}

    public bool IsUnbounded {
        get {
            if (multiplicityValue == null) {
                return true;
            }
            return multiplicityValue.Equals("*");
        }
    }

    /// <summary>
    /// Check IsUnbounded first: "*" makes Convert.ToInt32 throw FormatException, and a null value
    /// yields 0.
    /// </summary>
    public int Value {
        get { return Convert.ToInt32(multiplicityValue); }
    }
}
}
