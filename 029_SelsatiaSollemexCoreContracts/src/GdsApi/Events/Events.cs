/*
 * Contracts for GDS event notifications, with enums for a change's source, a value's state and
 * state-change phases. Every event carries a Version and an Error; specialised events add
 * configuration-change, state-change or value-change details.
 */
using System;
using System.Xml.Serialization;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Events
{
  public enum GdsApiConfigurationSource
  {
    Device,
    Project,
    Object,
    Network
  }

  public enum GdsApiValueState
  {
    Missing,
    Error,
    Value,
    Default
  }

  public enum GdsApiStateType
  {
    ConfigurationChangeBegin,
    ConfigurationChangeEnd,
    AppDataResetBegin,
    AppDataResetEnd
  }

  public interface IGdsEvent
  {
    Version Version { get; }

    IGdsResponseError Error { get; }
  }

  public interface IGdsApplicationEvent : IGdsEvent, IResponse
  {
    string RequestId { get; }
  }

  public interface IGdsEventForConfigurationChanged : IGdsEvent
  {
    /// <summary>
    /// What and Id are nullable, so handlers must allow a configuration event that names no source
    /// or no numeric id.
    /// </summary>
    GdsApiConfigurationSource? What { get; }

    int? Id { get; }

    string Urn { get; }
  }

  public interface IGdsEventForStateChanged : IGdsEvent
  {
    GdsApiStateType? EventType { get; }
  }

  public interface IGdsEventForValueChanged : IGdsEvent
  {
    /// <summary>
    /// Unlike the configuration-change event, Id here is not nullable; New and Old each have an
    /// internal counterpart in NewInternal and OldeInternal.
    /// </summary>
    int Id { get; }

    string Urn { get; }

    string New { get; }

    string Old { get; }

    string NewInternal { get; }

    string OldeInternal { get; }

    GdsApiValueState? State { get; }
  }
}
