// The configuration client's older Interfaces copies are built from 009's contracts (as in 048); Universal.Interfaces
// and Universal.Model still hold older copies of these contracts, so files that import them use the contracts.
global using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
global using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
global using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
global using IServiceObjectReadOnlyCollection = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection;
global using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
