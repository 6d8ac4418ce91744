/*
 * Edits a parent/child link between two license applications. The component list holds a
 * ParentChildRelationship and a LicenseApplication; InitView loads them by key, records add or
 * edit mode in state "IsAdd" and opens the parent or child editor page. On save, OnParentChildSave
 * validates the other license number, then adds or updates the link through the relationship
 * component, reloads the application's matching relationship collection and closes the modal. A
 * license-number popup can fill the ebLicNo field.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.Util;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
   public class LicenseParentChildRelationApplet : ChildVisualApplet
   {

      private const string m_ParentChild = "ParentChildRelationship";
      private const string m_License = "LicenseApplication";

      public LicenseParentChildRelationApplet() 
      {
      }

      /// <summary>
      /// Runs the base defaults first, then re-registers both components under the IDs that the
      /// other methods pass to GetByID.
      /// </summary>
      protected override Result SetDefaultValues()
      {
         Result result = Result.Success;

         result = base.SetDefaultValues();
         if (CompList != null)
         {
            CompList.Clear();
         }
         CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.ParentChildRelationship"),
            m_ParentChild);
         CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication"),
           m_License);

         return result;
      }

      protected override Result RetrieveStateSettings()
      {
         Result retVal = base.RetrieveStateSettings();
         return retVal;
      }
      protected override void SaveStateSettings(bool final)
      {
         base.SaveStateSettings(final);
      }
      /// <summary>
      /// Removes the add/edit flag that InitView saved, after the base cleanup.
      /// </summary>
      protected override void CleanUpStateSettings()
      {
         base.CleanUpStateSettings();
         ClearStateValue("IsAdd");
      }

      protected override Result InitialLoad()
      {
         Result result = Result.Success;
         result = base.InitialLoad();
         return result;
      }
      /// <summary>
      /// call this to open the applet
      /// </summary>
      public Result InitView(object oParentChildKey, 
         object oLicKey, bool bChild, bool bAdd)
      {
         Result result = Result.Success;
         string sTitle = "";
         this.SaveStateValue("IsAdd", bAdd);

         // Only keys above 1 are loaded, so 0 or 1 means no application; both key arguments must
         // be boxed ints or the casts throw.
         if ((int)oLicKey > 1)
         {
            ILicenseApplication appl = (ILicenseApplication)CompList.GetByID(m_License);
            if (appl != null)
            {
               appl.LicenseKey = (int)oLicKey;
               result = (appl as IComponent).LoadByKey();
            }
         }

         // In add mode the relationship is not loaded and stays a new component; a failed
         // application load also skips it.
         if (result.IsSuccess && (bAdd == false))
         {
            IParentChildRelationship rel = (IParentChildRelationship)CompList.GetByID(m_ParentChild);
            
            if (rel != null && (int)oParentChildKey > 1)
            {
               rel.ParentChildRelationshipKey = (int)oParentChildKey;
               result = (rel as IComponent).LoadByKey();
            }
         }

         // bChild picks the child editor page and the "TTChild" title, otherwise the parent page
         // and "TTParent"; both open at 800 by 636. A missing title string stops the window from
         // opening.
         if (result.IsSuccess)
         {
            if (bChild)
            {
               result = LoadLocalString(ref sTitle, "TTChild");
               if (result.IsSuccess)
               {
                  result = OpenModalWindow(PagePath + "/LicenseViewerRelationshipEditorChild.aspx",
                     800, 636, sTitle);
               }
            }
            else
            {
               result = LoadLocalString(ref sTitle, "TTParent");
               if (result.IsSuccess)
               {
                  result = OpenModalWindow(PagePath + "/LicenseViewerRelationshipEditorParent.aspx",
                     800, 636, sTitle);
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Returns "PASSES" or a localized message. Each failing check overwrites messValidate, so
      /// the last failure wins: a number equal to the application's own and also unknown yields the
      /// SelfRelation text. If a message string is missing, "Failed Validation" is used instead.
      /// </summary>
      public string ValidateNewRelationShip(ILicenseApplication app, string addedNumber)
      {
         ILicenseApplication app2 = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
         string messValidate = "PASSES";
         app2.LicenseNumber = addedNumber;
         Result result = app2.Load();

         // No application has the given license number.
         if (result.IsNoDataFound)
         {
            result = LoadLocalString(ref messValidate, "NoAppExists");
            if (result.IsNoDataFound)
               messValidate = "Failed Validation";
         }

         //license numbers can't be the same
         if (app.LicenseNumber == addedNumber)
         {
            result = result + LoadLocalString(ref messValidate, "SelfRelation");
            if (result.IsNoDataFound)
               messValidate = "Failed Validation";
         }
         // Rejects a number that is already one of this application's children.
         foreach (IParentChildRelationship rel in app.ChildrenRelationships)
         {
            //applications can't be child/child
            if (rel.ChildApplication.LicenseNumber == addedNumber)
            {
               result = result + LoadLocalString(ref messValidate, "AlreadyChild");
               if (result.IsNoDataFound)
                  messValidate = "Failed Validation";
            }
         }
         // Rejects a number that is already one of this application's parents.
         foreach (IParentChildRelationship rel in app.ParentRelationships)
         {
            //make sure app is in neither a child nor a parent relationship with addedNumber
            if (rel.ParentApplication.LicenseNumber == addedNumber)
            {
               result = result + LoadLocalString(ref messValidate, "AlreadyParent");
               if (result.IsNoDataFound)
                  messValidate = "Failed Validation";
            }
         }
         return messValidate;
      }

      /// <summary>
      /// called from the applet on save, allows us to manipulate
      /// components before calling save on applet
      /// </summary>
      /// <param name="obj"></param>
      public Result OnParentChildSave(params object[] obj)
      {
         Result result = Result.Success;
         IParentChildRelationship c;
         ILicenseApplication app;
         c = (IParentChildRelationship)
            CompList.GetByID(m_ParentChild);
         app = (ILicenseApplication)CompList.GetByID(m_License);
         // Unboxing throws if InitView has not stored the flag.
         bool bIsAdd = (bool)this.GetStateValue("IsAdd");
         string parentOrchild = (string)obj[0];
         string messageValidation = "";
         if (parentOrchild.Equals("Parent"))
         {
            // When editing, the link being edited is taken out of the collection before validation
            // so it cannot match itself as AlreadyParent, and then put back.
            if (!bIsAdd)
               app.ParentRelationships.RemoveByKey(
                  c.ParentChildRelationshipKey);
            
            //before we try to save, first perform validation checks
            messageValidation = ValidateNewRelationShip(app, c.ParentApplication.LicenseNumber);
            if (!bIsAdd)
               app.ParentRelationships.Add(c);
         }
         if (parentOrchild.Equals("Child"))
         {
            // Same remove, validate and restore order for the children collection.
            if (!bIsAdd)
               app.ChildrenRelationships.RemoveByKey(
                  c.ParentChildRelationshipKey);
            
            //before we try to save, first perform validation checks
            messageValidation = ValidateNewRelationShip(app, c.ChildApplication.LicenseNumber);
            if (!bIsAdd)
               app.ChildrenRelationships.Add(c);
         }

         // Saves only on "PASSES", and closes the modal only when the save succeeds.
         if (messageValidation.Equals("PASSES"))
         {
            if (bIsAdd)
            {
               result = AddRelationship(app, c, parentOrchild);
            }
            else
            {
               result = UpdateRelationship(app, c, parentOrchild);
            }
            if (result.IsSuccess)
            {
               result = CloseModalView();
            }
         }
         else
         {
            // The message is shown against the ebLicNo control.
            result = result + 
               SetValidationMessage(GetDecoratedName("ebLicNo"), 
               messageValidation);
         }

         return result;
      }

      /// <summary>
      /// For "Parent", this application is the child side, so its key goes on ChildApplication; for
      /// "Child" it is the parent side. After a successful add, IsAdd becomes false so a further
      /// save in the same view updates instead of adding again. The matching collection is then
      /// cleared and reloaded, filtered by this application's key.
      /// </summary>
      public Result AddRelationship(ILicenseApplication app, IParentChildRelationship relation, string parentOrchild)
      {
         Result result = Result.Success;
         if (parentOrchild.Equals("Parent"))
         {
            relation.ChildApplication.LicenseKey = 
               app.LicenseKey;
            result = relation.AddParentChildRelationship();

            if (result.IsSuccess)
            {
               SaveStateValue("IsAdd", false);
							app.ParentRelationships.Clear();
							app.ParentRelationships.ChildApplication = app.LicenseKey;
							app.ParentRelationships.LoadByID();
            }
         }
         if (parentOrchild.Equals("Child"))
         {
            relation.ParentApplication.LicenseKey =
               app.LicenseKey;
            result = relation.AddParentChildRelationship();

            if (result.IsSuccess)
            {
               SaveStateValue("IsAdd", false);
							app.ChildrenRelationships.Clear();
							app.ChildrenRelationships.ParentApplication = app.LicenseKey;
							app.ChildrenRelationships.LoadByID();
            }
         }
         return result;
      }

      /// <summary>
      /// Unlike AddRelationship, no keys are set; after a successful update the matching collection
      /// is cleared and reloaded by this application's key, so edits made by OnParentChildSave are
      /// replaced with stored data.
      /// </summary>
      public Result UpdateRelationship(ILicenseApplication app, IParentChildRelationship relation, string parentOrchild)
      {
         Result result = Result.Success;
         if (parentOrchild.Equals("Parent"))
         {
            result = relation.UpdateParentChildRelationship();

            if (result.IsSuccess)
            {
               //trick the component collections
               app.ParentRelationships.Clear();
							app.ParentRelationships.ChildApplication = app.LicenseKey;
							app.ParentRelationships.LoadByID();
            }
         }
         if (parentOrchild.Equals("Child"))
         {
            result = relation.UpdateParentChildRelationship();
					
            if (result.IsSuccess)
            {
               //trick the component collections
							app.ChildrenRelationships.Clear();
							app.ChildrenRelationships.ParentApplication = app.LicenseKey;
							app.ChildrenRelationships.LoadByID();
            }
         }
         return result;
      }

      /// <summary>
      /// Passes true as the single argument to the popup applet; LicenseNoPopupClosed receives its
      /// result.
      /// </summary>
      public Result OnLicApplicationNoPopup()
      {
         Result result = Result.Success;
         object[] param = new object[1];
         param[0] = true;

         result = CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new EventDelegate(LicenseNoPopupClosed), param);

         return result;
      }

      /// <summary>
      /// Acts only when the first value is a GridState and copies its selected key into ebLicNo;
      /// any other input returns success with no change.
      /// </summary>
      public Result LicenseNoPopupClosed(params object[] val)
      {
         Result result = Result.Success;
         if (val != null && val.Length > 0 && val[0] is GridState)
         {
            GridState state = val[0] as GridState;
            result += SetControlValue("ebLicNo", state.SelectedKey);
         }
         return result;
      }
   }
}
