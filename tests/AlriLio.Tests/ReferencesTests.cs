/*
 * Checks References_BL on a small set of reference rows. AddColours resets the database and stores
 * three colours under table 5, one size row under table 6 and two children of red under table 7.
 * It returns the ids of red, blue, grey and size in that order. The tests read lists, children and
 * single entries, and fill four kinds of WebForms list controls. Inactive rows are left out of
 * lists, and a row without a title in the requested language shows a title from another language.
 */
using System.Linq;
using AlriLio.BL;
using AlriLio.EF;
using System.Web.UI.WebControls;
using Xunit;

namespace AlriLio.Tests
{
    public class ReferencesTests
    {
        internal static int[] AddColours()
        {
            TestDb.Reset();
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                // Red has titles in both languages, blue and grey only in language 1, and size has
                // no language rows or media at all.
                var red = new Reference { TableID = 5, TableName = "Colour", IsActive = true, MediaID = 3 };
                red.ReferenceLanguages.Add(new ReferenceLanguage { LanguageID = 1, Title = "Red", Brief = "Warm" });
                red.ReferenceLanguages.Add(new ReferenceLanguage { LanguageID = 2, Title = "أحمر", Brief = "دافئ" });
                var blue = new Reference { TableID = 5, TableName = "Colour", IsActive = true, MediaID = 4 };
                blue.ReferenceLanguages.Add(new ReferenceLanguage { LanguageID = 1, Title = "Blue" });
                var grey = new Reference { TableID = 5, TableName = "Colour", IsActive = false, MediaID = 5 };
                grey.ReferenceLanguages.Add(new ReferenceLanguage { LanguageID = 1, Title = "Grey" });
                var size = new Reference { TableID = 6, TableName = "Size", IsActive = true };
                db.References.AddRange(new[] { red, blue, grey, size });
                // Saved before the children are built, because they need red's generated
                // ReferenceUID as their ParentID.
                db.SaveChanges();
                var dark = new Reference { TableID = 7, ParentID = red.ReferenceUID, IsActive = true, MediaID = 9 };
                dark.ReferenceLanguages.Add(new ReferenceLanguage { LanguageID = 2, Title = "أحمر داكن" });
                db.References.Add(dark);
                // An inactive child of red, which the child list must drop.
                db.References.Add(new Reference { TableID = 7, ParentID = red.ReferenceUID, IsActive = false, MediaID = 9 });
                db.SaveChanges();
                return new[] { red.ReferenceUID, blue.ReferenceUID, grey.ReferenceUID, size.ReferenceUID };
            }
        }

        [Fact]
        public void ListsHoldActiveRowsTitledInTheLanguageOrAnother()
        {
            int[] ids = AddColours();

            var colours = References_BL.GetReferencesList(5, 2).OrderBy(r => r.ReferenceUID).ToList();
            Assert.Equal(new[] { "أحمر", "Blue" }, colours.Select(r => r.Title));
            // Blue has no brief, so its Brief comes back null.
            Assert.Equal(new[] { "دافئ", null }, colours.Select(r => r.Brief));
            Assert.Empty(References_BL.GetReferencesList(99, 1));

            var children = References_BL.GetReferencesList_ByParent(ids[0], 1);
            Assert.Equal("أحمر داكن", children.Single().Title);
            Assert.Equal(9, children.Single().MediaID);

            // A single entry is found by id even though grey is inactive, and it keeps its only
            // title, the language-1 one.
            var grey = References_BL.GetReferencesEntity_ByID(ids[2], 2);
            Assert.Equal("Grey", grey.Title);
            Assert.Equal("Colour", grey.TableName);
            // Size has no MediaID set, which comes back as 0.
            Assert.Equal(0, References_BL.GetReferencesEntity_ByID(ids[3], 1).MediaID);
        }
    
        [Fact]
        public void ControlsShowTitlesWithReferenceIdsAsValues()
        {
            int[] ids = AddColours();
            var dropDown = new DropDownList();
            var radios = new RadioButtonList();
            var listBox = new ListBox();
            var repeater = new Repeater();

            // Every control gets titles as item text and reference ids as values; the repeater's
            // items carry C_References objects as data items.
            References_BL.FillReferencesControl(5, 1, dropDown);
            References_BL.FillReferencesControl(5, 2, radios);
            References_BL.FillReferencesControl(5, 1, listBox);
            References_BL.FillReferencesControl(5, 2, repeater);

            Assert.Equal(new[] { "Red", "Blue" }, dropDown.Items.Cast<ListItem>().Select(i => i.Text));
            Assert.Equal(new[] { ids[0].ToString(), ids[1].ToString() }, dropDown.Items.Cast<ListItem>().Select(i => i.Value));
            Assert.Equal(new[] { "أحمر", "Blue" }, radios.Items.Cast<ListItem>().Select(i => i.Text));
            Assert.Equal(ids[1].ToString(), listBox.Items[1].Value);
            Assert.Equal(new[] { "أحمر", "Blue" }, repeater.Items.Cast<RepeaterItem>().Select(i => ((References_BL.C_References)i.DataItem).Title));
        }
    }
}
