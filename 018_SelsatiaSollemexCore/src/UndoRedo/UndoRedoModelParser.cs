/*
 * Reads undo stack entries from feed items into UndoRedoModel instances and never writes them,
 * since Serialize always throws. Create builds the model from the item Id and hands it to the base
 * Parse, and InternalParse copies the entry fields from XML. UpdateProperties then raises change
 * notifications for SequenceNumber and Undoable only.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.UndoRedo
{
    public class UndoRedoModelParser : EntityParserBase, IEntityParser
    {
        public UndoRedoModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
            : base(xmlInterpreterCreator, null)
        {
        }

        public override EntityType Category
        {
            get { return EntityType.UndoStack; }
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new UndoRedoModel(syndicationItem.Id);
            Parse(model, syndicationItem);

            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            throw new NotImplementedException("Trying to serialize UndoRedoModel? We never thought that would happen.");
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var undoRedoModel = model as IUndoRedoModel;

            if (undoRedoModel == null)
            {
                throw new InvalidOperationException("The user set model is null. Can't run the internal parse");
            }

            // SequenceNumber and Undoable are converted by the interpreter. OperationLink stays
            // raw text and is later sent as is by UndoRedoOperation.
            undoRedoModel.SequenceNumber = xmlInterpreter.GetCustomTypeValue<decimal>("SequenceNumber");

            undoRedoModel.OperationLink = xmlInterpreter.GetNodeValue("OperationLink"); 
            
            undoRedoModel.Undoable = xmlInterpreter.GetCustomTypeValue<bool>("Undoable");

            undoRedoModel.ChangeId = xmlInterpreter.GetAggregatedNode("Change", "EntityId").Value;

            // Key uses a null-conditional, so if the Change/Key lookup returns null, Key stays
            // null.
            undoRedoModel.Key = xmlInterpreter.GetAggregatedNode("Change", "Key")?.Value;
        }

        /// <summary>
        /// Called when a property should be notified.
        /// </summary>
        protected override void UpdateProperties(IServiceObject model)
        {
            // This is a direct cast, so a model that is not an IUndoRedoModel throws
            // InvalidCastException here.
            var undoRedoModel = (IUndoRedoModel)model;
            undoRedoModel.NotifyProperty(() => undoRedoModel.SequenceNumber);
            undoRedoModel.NotifyProperty(() => undoRedoModel.Undoable);
        }
    }
}
