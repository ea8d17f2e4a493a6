// Universal.Interfaces and Universal.Model still hold older copies of these contracts; files that import both namespaces use the contracts.
global using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
global using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
global using IServiceObjectReadOnlyCollection = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection;
global using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
