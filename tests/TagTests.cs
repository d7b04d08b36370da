/*
 * Checks adding tags through the add-tag page and deleting the selected tag on the tags pivot,
 * reading the stored tag names back from the database.
 */
using Microsoft.Phone.Emulator;
using Xunit;

namespace ToDoList.Tests
{
    public class TagTests
    {
        [Fact]
        public void AddingATagStoresItAndListsItCancellingStoresNothing()
        {
            Device phone = Phone.Start();

            Assert.Contains("page: /ToDoList;component/View/AddTag.xaml", phone.Does("pick TaskManager 3", "tap add"));
            // The second tag is typed but cancelled, so only 购物 is stored.
            phone.Does("type textBoxTag 购物", "tap save", "pick TaskManager 3", "tap add", "type textBoxTag 旅行", "tap cancel");

            Assert.Equal(new[] { "无", "个人", "工作", "待办", "学习", "家庭", "购物" }, Phone.StoredTags());
            Assert.Contains("  6. 购物\n", phone.Does("pick TaskManager 3", "show"));
            // The new tag is also offered in the tag picker of the add-task page.
            Assert.Contains("  6. 购物\n", phone.Does("pick TaskManager 0", "tap add", "show"));
        }

        [Fact]
        public void DeleteRemovesTheSelectedTagAndNothingWithNoneSelected()
        {
            Device phone = Phone.Start();
            // No tag is selected yet, so delete leaves all six seeded tags.
            phone.Does("pick TaskManager 3", "tap delete");
            Assert.Equal(6, Phone.StoredTags().Count);

            // Index 4 is 学习, so after its delete 家庭 moves up to index 4.
            string screen = phone.Does("pick TagListBox 4", "tap delete", "show");

            Assert.Equal(new[] { "无", "个人", "工作", "待办", "家庭" }, Phone.StoredTags());
            Assert.Contains("  3. 待办\n  4. 家庭\naddTag", screen);
        }
    }
}
