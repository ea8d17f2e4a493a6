/*
 * Defines the outcome of extracting one zip package: a success flag and a reason value, plus, in
 * the generic form, the package model of type T and any exception raised.
 */
using System;
using Sollemex.LogicModule.Editor.ViewModels;

namespace Sollemex.LogicModule.Editor.Controller
{
    public enum ExtractZipFileResultReasonEnum
    {
        Skipped,
        Exception,
        AlreadyExists,
        NothingSerious
    }

    public interface IExtractZipFileResult
    {
        bool Succeed { get; set; }
        ExtractZipFileResultReasonEnum Reason { get; set; }
    }

    public interface IExtractZipFileResult<T> : IExtractZipFileResult
    {
        T NodePackageModel { get; set; }
        Exception Exception { get; }
    }
}
