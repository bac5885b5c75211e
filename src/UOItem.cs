/*
 * Holds one item's id, name, model and index. NameModel is built once in the constructor, so name
 * "P1" with model "Pump" gives "P1(Pump)". It is not refreshed when Name or Model change later.
 */
using System;

namespace WPFMapForms
    {
    public class UOItem  
        {
        public UOItem(string id, string name, string model, int index)
            {
            Id = id;
            Name = name;
            Model = model;
            Index = index;
            NameModel = name + "(" + model + ")";
            }
        public string Id
            {
            get;
            set;
            }
        public string Name
            {
            get; 
            set;

            }
        public int Index
            {
            get;
            set;
            }
        public string Model
            {
            get;
            set;
            }
        public string NameModel
            {
            get;
            set;
            }
        }
    }
