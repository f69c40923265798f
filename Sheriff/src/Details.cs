/*
 * Builds the detail page for one record. ObjType says what kind of record it is and ObjectKey
 * which one, and the page title follows from both. Refresh fills Data with one or two titled
 * groups of related lists, fetched through the client or the data provider. A header command lets
 * the view keep one group expanded at a time, and attachments listed in a group can be streamed
 * from the server through Download.
 */
using Sheriff.Models;
using Sheriff.Services;
using TelviTix;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Windows.Input;
using VmTools;

namespace Sheriff.ViewModels
{
    /// <summary>
    /// Shows the records related to a service call, contract, equipment or activity, grouped under
    /// headers.
    /// </summary>
    public class Details : SheriffVM
    {
        protected int objType = 0;
        protected int objectKey = 0;
        protected List<Grouping<string, object>> data = new List<Grouping<string, object>>();
        public virtual void Refresh()
        {
            // Nothing loads until both type and key are positive, so a page with only one of them
            // set stays empty.
            if (objectKey > 0 && objType > 0) SetData();
        }

        public Stream Download(AttachmentSummary atch) => Bravovo.FileDownload(atch.FullPath);

        public List<Grouping<string, object>> Data
        {
            get => data;
            set => SetProperty(ref data, value);
        }
        public int ObjType
        {
            get => objType;
            set
            {
                // Setting the type changes nothing else, so it must be set before ObjectKey, which
                // picks the title.
                if (value == objType) return;
                objType = value;
            }
        }
        public int ObjectKey
        {
            get => objectKey;
            set
            {
                if (value == objectKey) return;
                objectKey = value;
                // The title comes from the type current when the key changes; an unchanged key or
                // an unlisted type leaves the old title.
                switch ((BoObjectTypes)ObjType)
                {
                    case BoObjectTypes.oServiceCalls:
                        PageTitle = "Detalles de llamada de servicio";
                        break;
                    case BoObjectTypes.oServiceContracts:
                        PageTitle = "Detalles de contracto";
                        break;
                    case BoObjectTypes.oContacts:
                        PageTitle = "Detalles de actividad";
                        break;
                    case BoObjectTypes.oCustomerEquipmentCards:
                        PageTitle = "Detalles de Equipo";
                        break;
                }
            }
        }
        protected void SetData()
        {
            // Each case replaces Data with a new list, raising one change notification; a type
            // outside the four handled kinds throws NotImplementedException.
            switch ((BoObjectTypes)ObjType)
            {
                case BoObjectTypes.oServiceCalls:
                    // Service call: its activities, filtered on the CallID column.
                    Data = new List<Grouping<string, object>>(new[] {
                        new Grouping<string,object>("Operaciones", new Models.Activities(Bravovo){ Filter = $"{nameof(Activity.CallID)} = {objectKey}"}, false)
                    });
                    break;
                case BoObjectTypes.oServiceContracts:
                    // Contract: the contract's items plus the service calls that reference it.
                    Data = new List<Grouping<string, object>>(new[] {
                        new Grouping<string,object>("Artículos", DataProvider.GetContractItems(objectKey), false),
                        new Grouping<string,object>("Llamadas de servicio", new Models.Calls(Bravovo){ Filter = $"ContractID = {objectKey}"}, false)
                    });
                    break;
                case BoObjectTypes.oContacts:
                    // Activity (oContacts): the attachments of the activity with this key.
                    Data = new List<Grouping<string, object>>(new[] {
                        new Grouping<string,object>("Anexos", new Activity(objectKey).Attachments, false)
                    });
                    break;
                case BoObjectTypes.oCustomerEquipmentCards:
                    // Equipment card: its service calls, and the contracts that list the equipment
                    // in CTR1. This last filter carries its own join and WHERE instead of a plain
                    // condition.
                    Data = new List<Grouping<string, object>>(new[] {
                        new Grouping<string,object>("Llamadas de servicio", new Models.Calls(Bravovo){ Filter = $"InsID = {objectKey}"}, false),
                        new Grouping<string,object>("Contratos de servicio", new Models.Contracts(Bravovo){ Filter = $"INNER JOIN CTR1 AS T1 ON T1.ContractID = ID WHERE T1.insID = {objectKey}"}, false)
                    });
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        #region Commands 

        protected ICommand headerTappedCommand;

        public ICommand HeaderTappedCommand
        {
            // Created on first access and reused, so bindings see one command instance.
            get => headerTappedCommand ?? (headerTappedCommand = new Command<Grouping<string, object>>(HeaderTapped));
        }

        protected virtual void HeaderTapped(Grouping<string, object> itemData)
        {
            // Expanding a group collapses every other group, so after an expand only one stays
            // open; collapsing leaves the rest as they are.
            itemData.Expanded = !itemData.Expanded;
            if (itemData.Expanded)
            {
                foreach (var item in this.Data) if (item != itemData) item.Expanded = false;
            }
        }

        #endregion

    }
}
