/*
 * Keeps models sorted by their dotted numeric SmartIndex, such as "2.10.1", and answers position
 * questions against that order. Every SmartIndex is parsed into an int array once, and the array
 * of parsed pairs is sorted again on each Add. Models whose SmartIndex is blank or has a
 * non-numeric part are silently left out. The indexers and neighbour lookups all read the one
 * shared sorted array, which Remove and Clear replace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
    //objects can be added and removed like in a collection, for each item first order is calculated
    //be messed with it !!!TOUCH AT YOUR OWN RISK!!!
    public class OrderingCalculator<TModel> : IOrderingCalculator<TModel> where TModel : class, IOrderedModel
    {
        /// <summary>
        /// Pairs a model with its parsed index so sorting does not reparse the string.
        /// </summary>
        private class SmartOrderedModel
        {
            public int[] Index { get; set; }
            public TModel Model { get; set; }
        }

        private SmartOrderedModel[] items;

        public OrderingCalculator(params TModel[] models)
        {
            IList<SmartOrderedModel> smartOrderedModels = new List<SmartOrderedModel>();

            foreach (TModel model in models)
            {
                int[] index;

                if (this.TryGetIndexAsArray(model.SmartIndex, out index))
                {
                    smartOrderedModels.Add(new SmartOrderedModel { Index = index, Model = model });
                }
            }

            this.items = smartOrderedModels.ToArray();
            // Array.Sort is not stable, so models with equal indexes, such as "1.2" and "1.2.0",
            // may come out in either order.
            Array.Sort(this.items, this.Compare);
        }

        public TModel this[int index]
        {
            get
            {
                if (index < 0 || this.items.Length <= index)
                {
                    return null;
                }

                return this.items[index].Model;
            }
        }

        /// <summary>
        /// Matches the stored string ignoring case, not the parsed numbers, so "1.02" does not find
        /// a model stored as "1.2".
        /// </summary>
        public TModel this[string smartIndex]
        {
            get
            {
                SmartOrderedModel model = this.items.FirstOrDefault(item => item.Model.SmartIndex.Equals(smartIndex, StringComparison.InvariantCultureIgnoreCase));
                if (model == null)
                {
                    return null;
                }

                return model.Model;
            }
        }

        public void Add(TModel model)
        {
            int[] newIndex;
            if (this.TryGetIndexAsArray(model.SmartIndex, out newIndex))
            {
                // Grows the array by one, writes the model into the new last slot, then restores
                // order with a full sort; duplicates are not checked.
                int arraySize = this.items.Length + 1;
                Array.Resize(ref this.items, arraySize);

                this.items[arraySize - 1] = new SmartOrderedModel { Index = newIndex, Model = model };
                Array.Sort(this.items, this.Compare);
            }
        }

        /// <summary>
        /// Matches with the model's Equals, whereas the neighbour lookups match by Id. Filtering
        /// keeps the remaining order, so no sort is needed.
        /// </summary>
        public void Remove(TModel model)
        {
            IList<SmartOrderedModel> smartOrderedModels = new List<SmartOrderedModel>();

            foreach (SmartOrderedModel item in this.items)
            {
                if (!item.Model.Equals(model))
                {
                    smartOrderedModels.Add(item);
                }
            }

            this.items = smartOrderedModels.ToArray();
        }

        public void Clear()
        {
            this.items = new SmartOrderedModel[0];
        }

        public int Count()
        {
            return this.items.Length;
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.Select(item => item.Model).GetEnumerator();
        }

        /// <summary>
        /// The model is found by Id; null when it is absent or already first.
        /// </summary>
        public TModel GetPredecessor(TModel model)
        {
            int position;

            if (!this.TryGetPositionOfItem(model, out position))
            {
                return null;
            }

            if (position <= 0)
            {
                return null;
            }

            return this.items[position - 1].Model;
        }

        /// <summary>
        /// Null when the model is absent or already last.
        /// </summary>
        public TModel GetSuccessor(TModel model)
        {
            int position;

            if (!this.TryGetPositionOfItem(model, out position))
            {
                return null;
            }

            if (position >= this.items.Length - 1)
            {
                return null;
            }

            return this.items[position + 1].Model;
        }

        /// <summary>
        /// First and Last throw InvalidOperationException when the calculator is empty.
        /// </summary>
        public TModel GetFirst()
        {
            return this.items.First().Model;
        }

        public TModel GetLast()
        {
            return this.items.Last().Model;
        }

        #region PrivateMethods

        private bool TryGetPositionOfItem(TModel orderedModel, out int position)
        {
            SmartOrderedModel smartOrderedModel = this.items.FirstOrDefault(item => item.Model.Id.Equals(orderedModel.Id));
            position = smartOrderedModel != null ? this.items.IndexOf(smartOrderedModel) : -1;

            return position >= 0;
        }

        /// <summary>
        /// "2.10.1" becomes [2, 10, 1]; "1..2" or "1.a" fails because one part will not parse, and
        /// the out array is then empty.
        /// </summary>
        private bool TryGetIndexAsArray(string smartIndex, out int[] index)
        {
            if (!string.IsNullOrWhiteSpace(smartIndex))
            {
                string[] indexAsString = smartIndex.Split('.');
                if (indexAsString != null)
                {
                    int[] parsedIndex;
                    if (this.TryParseIntArray(indexAsString, out parsedIndex))
                    {
                        index = parsedIndex;
                        return true;
                    }
                }
            }

            index = new int[] { };
            return false;
        }

        private bool TryParseIntArray(string[] texts, out int[] numbers)
        {
            IList<int> resultList = new List<int>();

            foreach (string text in texts)
            {
                int number;
                // NumberStyles.Integer accepts surrounding whitespace and a sign, so " -1" parses
                // as -1.
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    resultList.Add(number);
                }
            }

            numbers = resultList.ToArray();
            // Succeeds only when every part parsed and there was at least one part.
            return numbers.Any() && texts.Length == numbers.Length;
        }

        /// <summary>
        /// Compares the components from the left and treats a missing one as 0. So "1.9" precedes
        /// "1.10", "1.2" ties with "1.2.0" and precedes "1.2.1", and "1.2.-1" precedes "1.2".
        /// </summary>
        private int Compare(SmartOrderedModel predecessor, SmartOrderedModel successor)
        {
            int maxIndexLoop = (predecessor.Index.Length > successor.Index.Length) ? predecessor.Index.Length : successor.Index.Length;

            for (int i = 0; i < maxIndexLoop; i++)
            {
                //default 0 because less than x.x.0 comes before x.x.x...
                int predecessorNumber = (predecessor.Index.Length > i) ? predecessor.Index[i] : 0;

                //default 0 because less than x.x.0 comes before x.x.x...
                int successorNumber = (successor.Index.Length > i) ? successor.Index[i] : 0;

                if (predecessorNumber < successorNumber)
                {
                    return -1;
                }

                if (successorNumber < predecessorNumber)
                {
                    return 1;
                }
            }

            return 0;
        }

        #endregion
    }
}
