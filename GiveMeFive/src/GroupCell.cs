/*
 * List cell with a bold name bound to the row's name property, a second label with fixed text, and
 * an "X" button. The button receives the row item and shows an alert naming it on the ContentPage
 * that holds the list.
 */
using System;
using Xamarin.Forms;

namespace GiveMeFive
{
    /// <summary>
    /// Adds no members to Button.
    /// </summary>
    public class ListButton : Button
    {
        public ListButton()
        {
        }
    }

    public class GroupCell : ViewCell
    {
        public GroupCell()
        {
            #region "Label"
            Label NameLabel = new Label
            {
                Text = "Label 1",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            // The binding overwrites the placeholder "Label 1" once the cell gets its row.
            // SubLabel has no binding and keeps "Label 2".
            NameLabel.SetBinding(Label.TextProperty, "name");

            Label SubLabel = new Label
            {
                Text = "Label 2",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            };
            #endregion

            #region "Button"
            ListButton buttonEdit = new ListButton()
            {
                Text = "X",
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            // Binding to "." passes the whole row object as CommandParameter, which
            // OnButtonClicked reads back.
            buttonEdit.SetBinding(Button.CommandParameterProperty, new Binding("."));
            buttonEdit.Clicked += OnButtonClicked;
            #endregion


            var cellWrapper = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(15, 5, 5, 15),
                Children = 
                { 
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children = { NameLabel, SubLabel }
                    },
                    buttonEdit
                }
            };

            View = cellWrapper;
        }

        /// <summary>
        /// The casts need the button's ParentView to be a StackLayout, that one's to be a ListView,
        /// and that one's to be a ContentPage. Any other hierarchy throws InvalidCastException. The
        /// alert text uses the item's ToString.
        /// </summary>
        private static void OnButtonClicked(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            object item = button.CommandParameter;
            ((ContentPage)((ListView)((StackLayout)button.ParentView).ParentView).ParentView).DisplayAlert("Clicked",
                item + " button was clicked", "OK");
        }
    }
}
