/*
 * Detail page that shows learning content as text. It has three ways to build it. With no
 * arguments it binds to content and explain on its BindingContext. With a content string and an
 * explanation it takes the title from the first line and shows the remaining lines. With a content
 * tree and a type code it walks the tree's children and turns them into one block of text, using 1
 * for dialogue sentences and 2 for vocabulary explanations. Deeper vocabulary levels go through
 * the recursive ChildParserFromVocabulary. Appearing and disappearing are logged with the page
 * title.
 */
using System;
using Xamarin.Forms;
using System.Linq;

namespace GiveMeFive
{
    public class GMF_ContentViewPage : ContentPage
    {
        /// <summary>
        /// The title and both labels show nothing until a BindingContext with content and explain
        /// properties is set.
        /// </summary>
        public GMF_ContentViewPage(): base()
        {
            this.SetBinding(Page.TitleProperty, "content");
            NavigationPage.SetHasNavigationBar(this, true);

            Label headerLabel = new Label();
            headerLabel.SetBinding(Label.TextProperty, "content");

            Label subLabel = new Label();
            subLabel.SetBinding(Label.TextProperty, "explain");

            // Build the page.
            this.Padding = new Thickness(20, 20, 20, 20);
            this.Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    headerLabel,
                    subLabel
                }
            };
        }

        public GMF_ContentViewPage(string content, string explain) : base()
        {
            // The title is the text between the first and second '.' on the first line, trimmed.
            // For example, "3. Greeting\nHello" gives "Greeting". A first line with no '.' throws
            // IndexOutOfRangeException, and null content throws NullReferenceException.
            Title = content.Split('\n')[0].Split('.')[1].Trim();
            NavigationPage.SetHasNavigationBar(this, true);

            // Every character of Environment.NewLine is a separator, and Skip(1) drops the title
            // line. For example, "3. Greeting\nHello\nWorld" leaves "Hello" and "World". Where
            // NewLine is "\r\n", each pair also yields an empty entry between lines.
            string[] bodyLines = content.Split(Environment.NewLine.ToCharArray()).Skip(1).ToArray();
            // Rejoining with NewLine and trimming removes blank lines at the start and end of the
            // body but keeps blank lines inside it.
            string body = String.Join(Environment.NewLine, bodyLines).Trim();

            Label headerLabel = new Label();
            // The upper label shows the body without its title line. The explanation goes in the
            // label below it.
            headerLabel.Text = body;

            Label subLabel = new Label();
            subLabel.Text = explain;

            // Build the page.
            this.Padding = new Thickness(20, 20, 20, 20);
            this.Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    headerLabel,
                    subLabel
                }
            };
        }

        /// <summary>
        /// Builds its text only from the children of content. Type 1 gathers dialogue sentences and
        /// type 2 gathers vocabulary explanations. Null childs or any other type leaves the text
        /// empty and the Title unset.
        /// </summary>
        public GMF_ContentViewPage(GMF_ContentModelsWithChilds2 content, int type) : base()
        {
            NavigationPage.SetHasNavigationBar(this, true);

            string contentText = string.Empty;

            // Without children no case runs, and the page shows an empty label.
            if (content.childs != null)
            {
                switch (type)
                {
                    case 1: //內容
                        {
                            Title = "對話";

                            //最高層（0th）
                            foreach (GMF_ContentModelsWithChilds2 topic in content.childs)
                            {
                                //第二層（1st）
                                if (topic.type == "topic")
                                {
                                    if (topic.descriptions != null)
                                    {
                                        foreach (GMF_Content_DescriptionModels topic_description in topic.descriptions)
                                        {
                                            if (topic_description.lang == "eng")
                                            {

                                            }
                                            else if (topic_description.lang == "cht")
                                            {

                                            }
                                        }
                                    }
                                }

                                //第二層（1st）
                                else if (topic.type == "situation")
                                {
                                    if (topic.descriptions != null)
                                    {
                                        foreach (GMF_Content_DescriptionModels situation_description in topic.descriptions)
                                        {
                                            if (situation_description.lang == "eng")
                                            {

                                            }
                                            else if (situation_description.lang == "cht")
                                            {

                                            }
                                        }
                                    }
                                }

                                //第二層（1st）
                                else if (topic.type == "sentence")
                                {
                                    // Each description in "eng" or "cht" adds its content on its
                                    // own line, in list order. Descriptions in any other language
                                    // are skipped.
                                    if (topic.descriptions != null)
                                    {
                                        //第三層（2nd）
                                        foreach (GMF_Content_DescriptionModels sentence_description in topic.descriptions)
                                        {
                                            if (sentence_description.lang == "eng")
                                            {
                                                // For example, an "eng" line "How are you?" followed
                                                // by a "cht" line gives "How are you?\n" then the
                                                // Chinese line.
                                                contentText += sentence_description.content + "\n";
                                            }
                                            else if (sentence_description.lang == "cht")
                                            {
                                                contentText += sentence_description.content + "\n";
                                            }
                                        }

                                        // An extra newline leaves a blank line after each
                                        // sentence, but only for sentences whose descriptions list
                                        // is not null.
                                        contentText += "\n";
                                    }
                                }
                            }

                            break;
                        }

                    // Looks at two levels: sentence children of the root, then vocabulary children
                    // of each sentence. Deeper levels are left to ChildParserFromVocabulary.
                    case 2: //解釋
                        {
                            Title = "解釋";

                            //最高層（0th）
                            foreach (GMF_ContentModelsWithChilds2 sentenceGroup in content.childs)
                            {
                                //第二層（1st）
                                if (sentenceGroup.type == "sentence")
                                {
                                    if (sentenceGroup.childs != null)
                                    {
                                        //第三層（2nd）
                                        foreach (GMF_ContentModelsWithChilds2 vocabularyGroup in sentenceGroup.childs)
                                        {
                                            // Only "vocabulary" nodes are used at this level.
                                            // Other child types under a sentence add no text.
                                            if (vocabularyGroup.type == "vocabulary")
                                            {
                                                if (vocabularyGroup.descriptions != null)
                                                {
                                                    foreach (GMF_Content_DescriptionModels vocabularyGroup_description in vocabularyGroup.descriptions)
                                                    {
                                                        // The words come first: "eng" and "cht"
                                                        // descriptions, each on its own line.
                                                        if (vocabularyGroup_description.lang == "eng")
                                                        {
                                                            contentText += vocabularyGroup_description.content + "\n";
                                                        }
                                                        else if (vocabularyGroup_description.lang == "cht")
                                                        {
                                                            contentText += vocabularyGroup_description.content + "\n";
                                                        }
                                                    }
                                                }

                                                // Only the "word class" extension is shown at this
                                                // level. Tense and related headings are added only
                                                // for nested vocabulary, inside
                                                // ChildParserFromVocabulary.
                                                if (vocabularyGroup.extends != null)
                                                {
                                                    foreach (GMF_Content_ExtendModels vocabularyGroup_extend in vocabularyGroup.extends)
                                                    {
                                                        if (vocabularyGroup_extend.type == "word class")
                                                        {
                                                            contentText += vocabularyGroup_extend.value + "\n";
                                                        }
                                                    }
                                                }

                                                // Only vocabulary with children gets a nested block.
                                                // Each such block ends with a dashed separator line.
                                                if (vocabularyGroup.childs != null)
                                                {
                                                    contentText += ChildParserFromVocabulary(vocabularyGroup);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            break;
                        }

                    // Any other type code adds no text.
                    default:
                        break;
                }
            }

            Label contentLabel = new Label();
            // Trim removes the newlines left after the last line. The final dashed separator, if
            // there is one, stays visible.
            contentLabel.Text = contentText.Trim();

            // Build the page.
            this.Content = new ScrollView
            {
                Padding = new Thickness(20, 20, 20, 20),
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        contentLabel
                    }
                }
            };
        }

        /// <summary>
        /// Logs the page's current title, wrapped in quotes, with the value 1.
        /// </summary>
        protected override void OnAppearing()
        {
            new GMF_API_SetLog().Set("OnAppearing", "\"" + Title + "\" Page", 1d);
        }

        protected override void OnDisappearing()
        {
            // The disappearing log passes 0.5 where the appearing log passes 1.
            new GMF_API_SetLog().Set("OnDisappearing", "\"" + Title + "\" Page", 0.5);
        }

        /// <summary>
        /// Renders the children of the node it receives, not the node itself. Each "vocabulary"
        /// child becomes a block of its words, its word class, and any heading. Each "sentence"
        /// child becomes an example block. Other child types are skipped. The result always ends
        /// with a dashed separator, so a node with no usable children returns only "\n" followed by
        /// the separator line.
        /// </summary>
        private string ChildParserFromVocabulary(GMF_ContentModelsWithChilds2 vocabulary_child)
        {
            string output = string.Empty;

            if (vocabulary_child.childs != null)
            {
                foreach (GMF_ContentModelsWithChilds2 vocabulary_child_child in vocabulary_child.childs)
                {
                    if (vocabulary_child_child.type == "vocabulary")
                    {
                        // container collects one vocabulary entry. Headings are put in front of
                        // it, so they land above everything collected before them.
                        string container = string.Empty;

                        if (vocabulary_child_child.descriptions != null)
                        {
                            foreach (GMF_Content_DescriptionModels vocabularyGroup_description in vocabulary_child_child.descriptions)
                            {
                                if (vocabularyGroup_description.lang == "eng")
                                {
                                    // "eng" and "cht" descriptions are appended in list order,
                                    // each followed by a newline.
                                    container += vocabularyGroup_description.content + "\n";
                                }
                                else if (vocabularyGroup_description.lang == "cht")
                                {
                                    container += vocabularyGroup_description.content + "\n";
                                }
                            }
                        }

                        if (vocabulary_child_child.extends != null)
                        {
                            foreach (GMF_Content_ExtendModels vocabularyGroup_extend in vocabulary_child_child.extends)
                            {
                                if (vocabularyGroup_extend.type == "word class")
                                {
                                    // The word class is appended at its position in the extends
                                    // list. A heading added later is therefore placed above it as
                                    // well.
                                    container += vocabularyGroup_extend.value + "\n";
                                }
                                else if (vocabularyGroup_extend.type == "word tense")
                                {
                                    // A tense extension puts a heading in front of everything
                                    // collected so far. For example, descriptions "go" and the
                                    // Chinese line, then tense "present", give "\n現在式：\ngo\n…\n".
                                    // The two known values get a fixed heading, and any other
                                    // value is used as its own heading.
                                    switch (vocabularyGroup_extend.value)
                                    {

                                        case "present":
                                            container = "\n" + "現在式" + "：\n" + container;
                                            break;

                                        case "past":
                                            container = "\n" + "過去式" + "：\n" + container;
                                            break;

                                        default:
                                            container = "\n" + vocabularyGroup_extend.value + "：\n" + container;
                                            break;
                                    }
                                }
                                else if (vocabularyGroup_extend.type == "related")
                                {
                                    // A "related" extension also puts its heading in front. If
                                    // both a tense and a related extension are present, whichever
                                    // comes later in the list ends up on top. For example, tense
                                    // "past" then related "synonyms" puts the 同義詞 heading above
                                    // the 過去式 heading.
                                    switch (vocabularyGroup_extend.value)
                                    {

                                        case "synonyms":
                                            container = "\n同義詞：\n" + container;
                                            break;

                                        case "compare":
                                            container = "\n比較：\n" + container;
                                            break;

                                        case "thesaurus":
                                            container = "\n近義詞：\n" + container;
                                            break;

                                        default:
                                            container = "\n" + vocabularyGroup_extend.value + "：\n" + container;
                                            break;
                                    }
                                }
                            }
                        }

                        // Each call renders the children of the node it is given. Passing a
                        // grandchild therefore appends that grandchild's children, plus a
                        // separator, after a newline.
                        if (vocabulary_child_child.childs != null)
                        {
                            foreach (GMF_ContentModelsWithChilds2 vocabulary_child_child_child in vocabulary_child_child.childs)
                            {
                                container+= "\n" + ChildParserFromVocabulary(vocabulary_child_child_child);
                            }
                        }

                        output += container;
                    }

                    else if (vocabulary_child_child.type == "sentence")
                    {
                        // An example block always starts with this heading line, even when
                        // descriptions is null.
                        string container = "\n例句：\n";

                        if (vocabulary_child_child.descriptions != null)
                        {
                            foreach (GMF_Content_DescriptionModels vocabulary_child_child_description in vocabulary_child_child.descriptions)
                            {
                                if (vocabulary_child_child_description.lang == "eng")
                                {
                                    container += vocabulary_child_child_description.content + "\n";
                                }
                                else if (vocabulary_child_child_description.lang == "cht")
                                {
                                    container += vocabulary_child_child_description.content + "\n";
                                }
                            }
                        }

                        // Blocks are joined in child order with no separator between them. The
                        // only separator is the one added once at the end.
                        output += container;
                    }
                }
            }

            // The dashed line marks the end of one vocabulary subtree. Nested calls add one
            // separator per level.
            return output+ "\n--------------------------------\n";
        }
    }
}
