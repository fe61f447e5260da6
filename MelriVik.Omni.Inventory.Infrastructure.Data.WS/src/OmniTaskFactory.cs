/*
 * Converts omni tasks and their lines between the web-service contract types and the domain model,
 * in both directions. All four conversions are overloads of BuildEntity, so the static type of the
 * argument picks the direction. Each task conversion calls the matching line overload for every
 * line. Every call creates fresh objects and the class holds no state, so one instance can serve
 * any number of conversions. Both directions copy the same task fields. Lines map ItemName and
 * VariantName to ItemDescription and VariantDescription and back.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS
{
    public class OmniTaskFactory
    {
        public OmniTask BuildEntity(LSOmni.Contracts.Data.OmniTask.OmniTask omniTask)
        {
            // The domain task takes its Id through the constructor, whereas the opposite direction
            // sets Id as a property on a parameterless contract.
            var omniTaskEntity = new OmniTask(omniTask.Id);

            omniTaskEntity.AssignLocation = omniTask.AssignLocation;
            omniTaskEntity.AssignUser = omniTask.AssignUser;
            omniTaskEntity.AssignUserName = omniTask.AssignUserName;
            omniTaskEntity.CreateTime = omniTask.CreateTime;

            // A new list is assigned each time, so the entity holds its own list of newly built
            // lines rather than the contract's list.
            omniTaskEntity.Lines = new List<OmniTaskLine>();
            foreach (var line in omniTask.Lines)
            {
                omniTaskEntity.Lines.Add(BuildEntity(line));
            }

            omniTaskEntity.ModifyLocation = omniTask.ModifyLocation;
            omniTaskEntity.ModifyTime = omniTask.ModifyTime;
            omniTaskEntity.ModifyUser = omniTask.ModifyUser;
            omniTaskEntity.RequestLocation = omniTask.RequestLocation;
            omniTaskEntity.RequestUserName = omniTask.RequestUserName;
            omniTaskEntity.RequestUser = omniTask.RequestUser;
            omniTaskEntity.Status = omniTask.Status;
            omniTaskEntity.StoreId = omniTask.StoreId;
            omniTaskEntity.Type = omniTask.Type;
            omniTaskEntity.TransactionId = omniTask.TransactionId;

            return omniTaskEntity;
        }

        public LSOmni.Contracts.Data.OmniTask.OmniTask BuildEntity(OmniTask omniTask)
        {
            var omniTaskContract = new LSOmni.Contracts.Data.OmniTask.OmniTask();
            omniTaskContract.Id = omniTask.Id;
            omniTaskContract.AssignLocation = omniTask.AssignLocation;
            omniTaskContract.AssignUser = omniTask.AssignUser;
            omniTaskContract.AssignUserName = omniTask.AssignUserName;
            omniTaskContract.CreateTime = omniTask.CreateTime;

            omniTaskContract.Lines = new List<LSOmni.Contracts.Data.OmniTask.OmniTaskLine>();
            // A null Lines on the domain task still gives the contract an empty list, not null,
            // because the list was created just before this check.
            if (omniTask.Lines != null)
            {
                foreach (var line in omniTask.Lines)
                {
                    // Each domain line goes through the line overload that returns the contract
                    // type, chosen by the argument's static type.
                    omniTaskContract.Lines.Add(BuildEntity(line));
                }
            }

            omniTaskContract.ModifyLocation = omniTask.ModifyLocation;
            omniTaskContract.ModifyTime = omniTask.ModifyTime;
            omniTaskContract.ModifyUser = omniTask.ModifyUser;
            omniTaskContract.RequestLocation = omniTask.RequestLocation;
            omniTaskContract.RequestUser = omniTask.RequestUser;
            omniTaskContract.RequestUserName = omniTask.RequestUserName;
            omniTaskContract.Status = omniTask.Status;
            omniTaskContract.StoreId = omniTask.StoreId;
            omniTaskContract.Type = omniTask.Type;
            omniTaskContract.TransactionId = omniTask.TransactionId;

            return omniTaskContract;
        }

        //Lines

        public OmniTaskLine BuildEntity(LSOmni.Contracts.Data.OmniTask.OmniTaskLine omniTaskLine)
        {
            // Only the listed fields are copied. The contract's ItemName and VariantName land in
            // ItemDescription and VariantDescription, and the reverse overload maps them back, so
            // a round trip keeps both.
            var omniTaskLineEntity = new OmniTaskLine(omniTaskLine.Id);

            omniTaskLineEntity.ItemId = omniTaskLine.ItemId;
            omniTaskLineEntity.ItemDescription = omniTaskLine.ItemName;
            omniTaskLineEntity.VariantId = omniTaskLine.VariantId;
            omniTaskLineEntity.VariantDescription = omniTaskLine.VariantName;
            omniTaskLineEntity.LineNumber = omniTaskLine.LineNumber;
            omniTaskLineEntity.ModifyLocation = omniTaskLine.ModifyLocation;
            omniTaskLineEntity.ModifyTime = omniTaskLine.ModifyTime;
            omniTaskLineEntity.ModifyUser = omniTaskLine.ModifyUser;
            omniTaskLineEntity.Status = omniTaskLine.Status;
            omniTaskLineEntity.TaskId = omniTaskLine.TaskId;
            omniTaskLineEntity.Quantity = omniTaskLine.Quantity;

            return omniTaskLineEntity;
        }

        public LSOmni.Contracts.Data.OmniTask.OmniTaskLine BuildEntity(OmniTaskLine omniTaskLine)
        {
            // Mirror of the preceding line conversion: Id is set as a property on the
            // parameterless contract, and the description fields go back into ItemName and
            // VariantName.
            var omniTaskLineContract = new LSOmni.Contracts.Data.OmniTask.OmniTaskLine();

            omniTaskLineContract.Id = omniTaskLine.Id;
            omniTaskLineContract.ItemId = omniTaskLine.ItemId;
            omniTaskLineContract.ItemName = omniTaskLine.ItemDescription;
            omniTaskLineContract.VariantId = omniTaskLine.VariantId;
            omniTaskLineContract.VariantName = omniTaskLine.VariantDescription;
            omniTaskLineContract.LineNumber = omniTaskLine.LineNumber;
            omniTaskLineContract.ModifyLocation = omniTaskLine.ModifyLocation;
            omniTaskLineContract.ModifyTime = omniTaskLine.ModifyTime;
            omniTaskLineContract.ModifyUser = omniTaskLine.ModifyUser;
            omniTaskLineContract.Status = omniTaskLine.Status;
            omniTaskLineContract.TaskId = omniTaskLine.TaskId;
            omniTaskLineContract.Quantity = omniTaskLine.Quantity;

            return omniTaskLineContract;
        }
    }
}
