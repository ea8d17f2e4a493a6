/*
 * Pairs a ResultEnum status with a reason typed as Enum, so a value of any enum type can explain
 * it.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public enum ResultEnum
    {
        Unknown,
        Success,
        Failure,
        UserCancelled,
        Abort
    }

    public interface IResult
    {
        ResultEnum Result { get; }
        Enum Reason { get; }
    }
}
