using Framework.Pooling;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    public static partial class PadScene
    {
        /// <summary>
        /// A typing pad: the panel with its pooled templates (a blank that focuses on a tap, an underscore per expected digit,
        /// a typed digit), the label the typed answer is checked from, the keypad and the check button.
        /// </summary>
        static T Calculator<T>(string name, string mechanic) where T : CalculatorPanel
        {
            GameObject prefab = Engine.CreatePrefab(name);
            prefab.AddComponent<RectTransform>();
            var panel = prefab.AddComponent<T>();
            panel.Set("_mechanic", mechanic);
            panel.blank = PoolTemplate("Blank", prefab.transform, typeof(Image), typeof(Outline), typeof(BlankSpace), typeof(Button));
            var space = panel.blank.GetComponent<BlankSpace>();
            space.manager = panel;
            panel.blank.GetComponent<Button>().OnClick(space, nameof(BlankSpace.OnClick));
            panel.underscore = PoolTemplate("Underscore", prefab.transform, typeof(Text));
            panel.number = PoolTemplate("Digit", prefab.transform, typeof(Text));
            panel.tempAnswer = Ui.Text("Answer", prefab.transform, "");
            Transform keypad = Ui.Node("Keypad", prefab.transform).transform;
            for (int i = 0; i < 10; i++)
                Ui.Button(i.ToString(), keypad, i.ToString(), panel, nameof(CalculatorPanel.EnterDigit), i.ToString());
            Ui.Button("Erase", keypad, "Borrar", panel, nameof(CalculatorPanel.EraseDigit));
            Ui.Button("Check", prefab.transform, "Comprobar", panel, nameof(CalculatorPanel.CheckAnswer));
            return panel;
        }

        /// <summary>An inactive child the panel's pool spawns copies of.</summary>
        static PoolManaged PoolTemplate(string name, Transform parent, params System.Type[] components)
        {
            GameObject template = Ui.Node(name, parent, components);
            template.SetActive(false);
            return template.AddComponent<PoolManaged>();
        }

        /// <summary>A row of labels the question's numbers are written into; the blanks take the place of some of them.</summary>
        static Text[] Parts(string name, Transform parent, int count, out Transform container)
        {
            container = Ui.Node(name, parent).transform;
            var parts = new Text[count];
            for (int i = 0; i < count; i++) parts[i] = Ui.Text("Part " + i, container, "");
            return parts;
        }

        /// <summary>The basic calculator: the operation, ending in "=", and a blank for its result.</summary>
        static AnswerPanel CalculatorBasic()
        {
            var panel = Calculator<CalculatorBasic>("Calculator Basic", "CalculatorBasic");
            return panel.Set("Basicpart", Parts("Operation", panel.transform, 2, out panel.BasicContainer));
        }

        /// <summary>The complete calculator: the problem's sentence and a blank for the number that answers it.</summary>
        static AnswerPanel CalculatorComplete()
        {
            var panel = Calculator<CalculatorComplete>("Calculator Complete", "CalculatorComplete");
            return panel.Set("Compart", Parts("Problem", panel.transform, 2, out panel.CompleteContainer));
        }

        /// <summary>The fractions calculator: three fractions' numerators and denominators, two of them left blank.</summary>
        static AnswerPanel CalculatorFractions()
        {
            var panel = Calculator<CalculatorFractions>("Calculator Fractions", "CalculatorFractions");
            panel.sentences = Ui.Text("Question", panel.transform, "");
            return panel.Set("Fraqpart", Parts("Fractions", panel.transform, 7, out panel.FractionsContainer));
        }

        /// <summary>The fraction of a picture: the picture named by the exercise, the question, and a blank fraction.</summary>
        static AnswerPanel CalculatorFractionsImages()
        {
            var panel = Calculator<CalculatorFractionsImages>("Calculator Fractions Images", "CalculatorFractionsImages");
            panel.sentences = Ui.Text("Question", panel.transform, "");
            return panel.Set("Proppart", Parts("Fraction", panel.transform, 4, out panel.ProportionsContainer)).Set("textSentence", panel.sentences)
                .Set("squareContainer", Ui.Image("Square", panel.transform).gameObject).Set("rectangleContainer", Ui.Node("Rectangle", panel.transform))
                .Set("gameAsset", new[] { Sprite.Create("pizza_3_8"), Sprite.Create("chocolate_5_12") });
        }

        /// <summary>
        /// The math choice pad: one layout per kind of question (an operation, fractions, a proportion drawn with pictures,
        /// a sentence to complete), shown by the marker the question starts with.
        /// </summary>
        static AnswerPanel MathChoice()
        {
            var panel = Calculator<MathChoicePanel>("Math Choice", "MathChoice");
            panel.sentences = Ui.Text("Question", panel.transform, "");
            panel.image = PoolTemplate("Picture", panel.transform, typeof(Image));
            panel.img1 = Sprite.Create("Picture 1");
            panel.img2 = Sprite.Create("Picture 2");
            return panel.Set("Basicpart", Parts("Operation", panel.transform, 4, out panel.BasicContainer))
                .Set("Fraqpart", Parts("Fractions", panel.transform, 7, out panel.FractionsContainer))
                .Set("Proppart", Parts("Proportion", panel.transform, 6, out panel.ProportionsContainer))
                .Set("Compart", Parts("Problem", panel.transform, 2, out panel.CompleteContainer));
        }
    }
}
