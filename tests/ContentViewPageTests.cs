/*
 * Builds GMF_ContentViewPage from a small lesson tree and from the older content and explanation
 * constructors, and checks the title and label text each way produces. The lesson is given as JSON
 * and deserialized into GMF_ContentModelsWithChilds2. The second constructor argument picks
 * dialogue (1) or explanations (2).
 */
using GiveMeFive;
using GiveMeFive.Phone;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class ContentViewPageTests
    {
        /// <summary>
        /// Json.NET accepts single-quoted JSON. The tree holds a topic, two sentences, and a
        /// vocabulary entry under the first sentence that has extends and child entries of its own.
        /// </summary>
        const string Lesson = @"{ 'childs': [
            { 'type': 'topic', 'descriptions': [ { 'lang': 'eng', 'content': 'Greeting' } ] },
            { 'type': 'sentence', 'descriptions': [ { 'lang': 'eng', 'content': 'Hi.' }, { 'lang': 'cht', 'content': '嗨。' }, { 'lang': 'jpn', 'content': 'やあ' } ],
              'childs': [ { 'type': 'vocabulary', 'descriptions': [ { 'lang': 'eng', 'content': 'run' }, { 'lang': 'cht', 'content': '跑' } ],
                'extends': [ { 'type': 'word class', 'value': 'v.' }, { 'type': 'word tense', 'value': 'past' } ],
                'childs': [
                  { 'type': 'vocabulary', 'descriptions': [ { 'lang': 'eng', 'content': 'ran' } ],
                    'extends': [ { 'type': 'word tense', 'value': 'past' }, { 'type': 'related', 'value': 'compare' } ] },
                  { 'type': 'sentence', 'descriptions': [ { 'lang': 'eng', 'content': 'I ran.' }, { 'lang': 'cht', 'content': '我跑了。' } ] } ] } ] },
            { 'type': 'sentence', 'descriptions': [ { 'lang': 'eng', 'content': 'Bye.' }, { 'lang': 'cht', 'content': '再見。' } ] } ] }";

        static string Text(GMF_ContentViewPage page)
        {
            return ((Label)((StackLayout)((ScrollView)page.Content).Content).Children[0]).Text;
        }

        public ContentViewPageTests()
        {
            // Xamarin.Forms needs its platform services before any page is built. xUnit makes a
            // new instance of this class for each test.
            PlatformServices.Init();
        }

        [Fact]
        public void DialogueAndExplanationsAreRenderedFromTheLessonTree()
        {
            var lesson = JObject.Parse(Lesson).ToObject<GMF_ContentModelsWithChilds2>();

            var dialogue = new GMF_ContentViewPage(lesson, 1);
            Assert.Equal("對話", dialogue.Title);
            // Only sentences appear, each as its eng line then its cht line, with a blank line
            // between sentences. The topic and the jpn description are left out.
            Assert.Equal("Hi.\n嗨。\n\nBye.\n再見。", Text(dialogue));

            var explanations = new GMF_ContentViewPage(lesson, 2);
            Assert.Equal("解釋", explanations.Title);
            // The vocabulary shows its eng and cht text and its word class, then headed sections
            // for its child entries. A dashed line closes the entry.
            Assert.Equal("run\n跑\nv.\n\n比較：\n\n過去式：\nran\n\n例句：\nI ran.\n我跑了。\n\n--------------------------------", Text(explanations));
        }

        [Fact]
        public void OlderPagesTakeTheirTitleFromTheContent()
        {
            // The title is the first line with its "1. " prefix removed, and the label gets the
            // rest of the content.
            var page = new GMF_ContentViewPage("1. Greeting\nGood morning!", "早安！");
            Assert.Equal("Greeting", page.Title);
            Assert.Equal("Good morning!", ((Label)((StackLayout)page.Content).Children[0]).Text);

            var bound = new GMF_ContentViewPage { BindingContext = new GMF_ContentModel { content = "2. Thanks", explain = "謝謝" } };
            // Set through BindingContext, the title keeps the numbered text "2. Thanks" unchanged.
            Assert.Equal("2. Thanks", bound.Title);
        }
    }
}
