using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter
{
    /// <summary>
    /// Result of a project converter, containing various messages about the transformation behavior. 
    /// </summary>
    public class ResultDetails
        : IResultDetails
    {
        #region Members

        private readonly IList<IResultDetail> information = new List<IResultDetail>();
        private readonly IList<IResultDetail> warnings = new List<IResultDetail>();
        private readonly IList<IResultDetail> errors = new List<IResultDetail>();

        #endregion

        #region enumerations

        /// <summary>
        /// Detail levels for <see cref="IResultDetails">converter result details</see>
        /// </summary>
        public enum DetailLevelEnum
        {
            Info,
            Warning,
            Error
        }

        #endregion
        #region Properties
        /// <summary>
        /// Collection of information in the <see cref="IResultDetails" />
        /// </summary>
        public IEnumerable<IResultDetail> Information
        {
            get { return this.information; }
        }

        /// <summary>
        /// Collection of warnings in the <see cref="IResultDetails" />
        /// </summary>
        public IEnumerable<IResultDetail> Warnings
        {
            get { return this.warnings; }
        }

        /// <summary>
        /// Collection of errors in the <see cref="IResultDetails" />
        /// </summary>
        public IEnumerable<IResultDetail> Errors
        {
            get { return this.errors; }
        }

        #endregion

        #region methods

        public void AddInfo<TContent>(TContent content, ResultDetailTypeEnum type = ResultDetailTypeEnum.Message)
            where TContent : class
        {
            AddMessage(this.information, content, type);
        }

        public void AddWarn<TContent>(TContent content, ResultDetailTypeEnum type = ResultDetailTypeEnum.Message)
            where TContent : class
        {
            AddMessage(this.warnings, content, type);
        }

        public void AddError<TContent>(TContent content, ResultDetailTypeEnum type = ResultDetailTypeEnum.Message)
            where TContent : class
        {
            AddMessage(this.errors, content, type);
        }

        public void Concat(IResultDetails details)
        {
            details.Errors.ForEach((error) => this.errors.Add(error));
            details.Warnings.ForEach((warn) => this.warnings.Add(warn));
            details.Information.ForEach((info) => this.information.Add(info));
        }

        /// <summary>
        /// <see cref="object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            return base.ToString() 
                + Environment.NewLine + "Error: " + string.Join(", ", Errors)
                + Environment.NewLine + "Warning: " + string.Join(", ", Warnings);
        }

        private void AddMessage<TContent>(IList<IResultDetail> details, TContent content, ResultDetailTypeEnum type = ResultDetailTypeEnum.Message)
            where TContent : class
        {
            if (!details.Any(detail => (detail.Type.Equals(type) && detail.Content<TContent>().Equals(content))))
            {
                details.Add(new ResultDetail(content, type));
            }
        }

        #endregion
    }
}
