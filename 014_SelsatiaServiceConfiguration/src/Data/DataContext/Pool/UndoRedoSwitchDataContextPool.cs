/*
 * Hands out one data context per call, with or without undo support. The url is resolved to its
 * collection through the data model service and tested against a fixed list of undo rules. The
 * factory then builds the matching kind of context, and disposal is passed back to the same
 * factory.
 */
using Selsatia.Service.Configuration.Data.DataContext.Pool.Rules;
using Selsatia.Service.Configuration.Service.DataModel;

namespace Selsatia.Service.Configuration.Data.DataContext.Pool
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BaseSystem.Data;
    using BaseSystem.Rest;
    using BaseSystem.Url;

    using Event.Collector;
    using Filter;

    using Handler.Request;

    /// <summary>
    /// This data context pool switches between contexts with disabled/no undo and
    /// contexts with enabled undo based on the rules list and request data.
    /// </summary>
    public class UndoRedoSwitchDataContextPool : IDataContextPool
    {
        private readonly IDataModelService dataModelService;

        /// <summary>
        /// Checked in list order by Any, which stops at the first match, so adding a rule here
        /// widens which requests get an undo context.
        /// </summary>
        private readonly List<IUndoRedoRule> rules;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedoSwitchDataContextPool"/> class.
        /// </summary>
        /// <param name="dataContextFactory">The data context factory.</param>
        /// <param name="dataModelService">The data model service.</param>
        /// <exception cref="ArgumentNullException">dataContextFactory </exception>
        public UndoRedoSwitchDataContextPool(IDataContextFactory dataContextFactory, IDataModelService dataModelService)
        {
            this.dataModelService = dataModelService;
            if (dataContextFactory == null)
            {
                throw new ArgumentNullException(nameof(dataContextFactory));
            }

            if (dataModelService == null)
            {
                throw new ArgumentNullException(nameof(dataModelService));
            }

            this.Factory = dataContextFactory;
            this.rules = new List<IUndoRedoRule>
            {
                new ProjectEntityRule(),
                new ProjectChildrenRule()
            };
        }

        public IDataContextFactory Factory { get; private set; }

        public IDataContext Get(HttpMethod method, RestUri url, IEventCollector eventCollector = null)
        {
            // Runs for every request, GET included, even though a GET never consults the rules.
            var collection = dataModelService.Get(url).GetCollection(url.ToString());
            
            IDataContext result;
            // This reads as: not GET and some rule matches. A POST whose collection matches a rule
            // gets an undo context keyed by the url's project id. Any GET, or a write that no rule
            // matches, gets a plain context.
            if (!(method.Equals(HttpMethod.Get) || !(this.rules.Any(r => r.Match(collection, method, url)))))
            {
                result = this.Factory.CreateWithUndo(new EntityKeyString(url.ProjectId), eventCollector);
            }
            else
            {
                result = this.Factory.CreateWithoutUndo(eventCollector);
            }

            return result;
        }

        public void DisposeContext(IDataContext dataContext)
        {
            this.Factory.DisposeContext(dataContext);
        }
    }
}
