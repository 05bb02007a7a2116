/*
 * User control with a table above a hidden pager. InitColumns replaces the table's columns with
 * one wrapping message column keyed "Message", matching the single property of the MessageInfo row
 * type.
 */
using AntdUI;

namespace DrabeNex.DccApp.Views.Messages
{
    public partial class MessageListCTL : System.Windows.Forms.UserControl
    {
        public MessageListCTL()
        {
            InitializeComponent();
        }

        public void InitColumns()
        {
            this.table1.Columns = new ColumnCollection(){
                new Column("Message", "消息").SetLineBreak(true).SetLocalizationTitleID("Table.Column.")
            };
        }

        public void BindingSource()
        {
        }
    }

    public class MessageInfo
    { 
        public string? Message { get; set; }
    }
}
