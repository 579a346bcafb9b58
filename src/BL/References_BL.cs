/*
 * Reads active reference rows from the entity context and binds them to Web Forms list controls.
 * Each reference is projected to a C_References with its title and brief taken from the
 * ReferenceLanguages row for the requested language when one exists. GetReferencesList feeds all
 * four FillReferencesControl overloads, while the by-parent and by-id queries serve callers
 * directly. Every query calls ToList or First inside its using block, so results are materialized
 * before the context is disposed.
 */
using AlriLio.EF;
using AlriLio.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

namespace AlriLio.BL
{
    public class References_BL
    {
        /// <summary>
        /// Binds the active references of one table to a drop-down, using Title as the visible text
        /// and ReferenceUID as the submitted value.
        /// </summary>
        public static void FillReferencesControl(int TableID, int LanguageID, DropDownList ddl_References)
        {
            var ReferencesList = GetReferencesList(TableID, LanguageID);
            ddl_References.DataTextField = "Title";
            ddl_References.DataValueField = "ReferenceUID";
            ddl_References.DataSource = ReferencesList;            
            ddl_References.DataBind();
        }
        /// <summary>
        /// Same binding as the drop-down overload, applied to a radio button list.
        /// </summary>
        public static void FillReferencesControl(int TableID, int LanguageID, RadioButtonList RBL_References)
        {
            var ReferencesList = GetReferencesList(TableID, LanguageID);
            RBL_References.DataTextField = "Title";
            RBL_References.DataValueField = "ReferenceUID";
            RBL_References.DataSource = ReferencesList;
            RBL_References.DataBind();
        }
        /// <summary>
        /// Same binding as the drop-down overload, applied to a list box.
        /// </summary>
        public static void FillReferencesControl(int TableID, int LanguageID, ListBox Lb_References)
        {
            var ReferencesList = GetReferencesList(TableID, LanguageID);
            Lb_References.DataTextField = "Title";
            Lb_References.DataValueField = "ReferenceUID";
            Lb_References.DataSource = ReferencesList;
            Lb_References.DataBind();
        }
        /// <summary>
        /// A Repeater has no text or value fields, so its item template must read the C_References
        /// properties itself.
        /// </summary>
        public static void FillReferencesControl(int TableID, int LanguageID, Repeater Repeater_ProductAttribute)
        {
            var ReferencesList = GetReferencesList(TableID, LanguageID);
            Repeater_ProductAttribute.DataSource = ReferencesList;
            Repeater_ProductAttribute.DataBind();
        }
        /// <summary>
        /// Returns only rows of the given table with IsActive true, or an empty list when none
        /// match. MediaID is not projected here, so it stays 0 for every item.
        /// </summary>
        public static List<C_References> GetReferencesList(int TableID, int languageId)
        {
            using (var dbContext = new BGEntities())
            {
                // Ordering by the boolean LanguageID == languageId descending puts matching
                // language rows first, because true sorts after false. With rows for languages 1
                // and 2 and languageId 2, the language 2 title is chosen. With no match, another
                // language row's text is used. With no language rows at all, Title and Brief are
                // null.
                var ReferencesList = dbContext.References.Where(pa => pa.TableID == TableID && pa.IsActive == true).Select(pa => new C_References
                {
                    ReferenceUID = pa.ReferenceUID,
                    ParentID = pa.ParentID,
                    TableID = pa.TableID,
                    TableName = pa.TableName,
                    Title = pa.ReferenceLanguages.OrderByDescending(o => o.LanguageID == languageId).ThenBy(o => o).Select(x => x.Title).FirstOrDefault(),
                    Brief = pa.ReferenceLanguages.OrderByDescending(o => o.LanguageID == languageId).ThenBy(o => o).Select(x => x.Brief).FirstOrDefault()
                }).ToList();
                return ReferencesList;
            }
        }
        public static List<C_References> GetReferencesList_ByParent(int ParentID, int languageId)
        {
            using (var dbContext = new BGEntities())
            {
                // A child without a media id gets MediaID 0.
                var ReferencesList = dbContext.References.Where(pa => pa.ParentID == ParentID && pa.IsActive == true).Select(pa => new C_References
                {
                    ReferenceUID = pa.ReferenceUID,
                    ParentID = pa.ParentID,
                    MediaID = pa.MediaID ?? 0,
                    TableID = pa.TableID,
                    TableName = pa.TableName,
                    Title = pa.ReferenceLanguages.OrderByDescending(o => o.LanguageID == languageId).ThenBy(o => o).Select(x => x.Title).FirstOrDefault(),
                    Brief = pa.ReferenceLanguages.OrderByDescending(o => o.LanguageID == languageId).ThenBy(o => o).Select(x => x.Brief).FirstOrDefault()
                }).ToList();
                return ReferencesList;
            }
        }
        /// <summary>
        /// Unlike the list queries, this one does not filter on IsActive. First throws
        /// InvalidOperationException when no reference has that id, so callers must pass an
        /// existing id.
        /// </summary>
        public static C_References GetReferencesEntity_ByID(int ReferenceID, int languageId)
        {
            using (var dbContext = new BGEntities())
            {
                var ReferencesList = dbContext.References.Where(pa => pa.ReferenceUID == ReferenceID).Select(pa => new C_References
                {
                    ReferenceUID = pa.ReferenceUID,
                    ParentID = pa.ParentID,
                    MediaID = pa.MediaID ?? 0,
                    TableID = pa.TableID,
                    TableName = pa.TableName,
                    Title = pa.ReferenceLanguages.OrderByDescending(o => o.LanguageID == languageId).ThenBy(o => o).Select(x => x.Title).FirstOrDefault(),
                    Brief = pa.ReferenceLanguages.OrderByDescending(o => o.LanguageID == languageId).ThenBy(o => o).Select(x => x.Brief).FirstOrDefault()
                }).First();
                return ReferencesList;
            }
        }
        /// <summary>
        /// Flat result shape shared by every query here. Its Title and ReferenceUID names must
        /// match the DataTextField and DataValueField strings set above.
        /// </summary>
        public class C_References
        {
            public int ReferenceUID { get; set; }
            public string TableName { get; set; }
            public int ParentID { get; set; }
            public int MediaID { get; set; }
            public int TableID { get; set; }
            public string Title { get; set; }
            public string Brief { get; set; }
        }
    }
}
