using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    public static partial class PadScene
    {
        /// <summary>The ordering pad: four cards to drop in four slots, in the order of the exercise's answers.</summary>
        static AnswerPanel DragAndDropCards()
        {
            return DragPad<DragAndDropCardsMechanic>("Drag And Drop Cards", "DragAndDropCards", 4, 1, 4, 1);
        }

        /// <summary>The classify pad: four cards to sort into two groups headed by the exercise's aux1 and aux2 texts.</summary>
        static AnswerPanel DragAndDropClassify()
        {
            var panel = ClassifyPad<DragAndDropClassifyMechanic>("Drag And Drop Classify", "DragAndDropClassify");
            return panel.Set("leftLabel", Header<Text>("Left Header", panel, -400)).Set("rightLabel", Header<Text>("Right Header", panel, 400));
        }

        /// <summary>The classify pad with image headers: the sprites named by the exercise's aux1 and aux2.</summary>
        static AnswerPanel DragAndDropClassifyImage()
        {
            var panel = ClassifyPad<DragAndDropClassifyImageMechanic>("Drag And Drop Classify Image", "DragAndDropClassifyImage");
            return panel.Set("leftImage", Header<Image>("Left Header", panel, -400)).Set("rightImage", Header<Image>("Right Header", panel, 400));
        }

        /// <summary>
        /// The parts the drag and drop pads share: the question, the answer button, a row of answer containers ("Targets")
        /// over a row of spawners ("Items"), each with its seats, a card on each spawner's seat, and the pools of sprites
        /// named as the lessons' answers.
        /// </summary>
        static T DragPad<T>(string name, string mechanic, int containers, int containerSeats, int spawners, int spawnerSeats) where T : DragAndDropMechanic
        {
            GameObject prefab = Engine.CreatePrefab(name);
            prefab.AddComponent<RectTransform>();
            var panel = prefab.AddComponent<T>();
            Text question = Ui.Text("Question", prefab.transform, "");
            Button select = Ui.Button("Select", prefab.transform, "Listo", panel, "SelectAnswer");
            ((RectTransform)select.transform).anchoredPosition = new Vector2(0, -450);
            List<DragAndDropContainer> targets = Row("Group", Ui.Node("Targets", prefab.transform).transform, 150, containers, containerSeats);
            List<DragAndDropContainer> items = Row("Spawner", Ui.Node("Items", prefab.transform).transform, -250, spawners, spawnerSeats);
            Transform cards = Ui.Node("Cards", prefab.transform).transform;
            var draggables = new List<DragAndDropDraggable>();
            foreach (DragAndDropContainer spawner in items)
                for (int i = 0; i < spawnerSeats; i++)
                {
                    var card = Ui.Box("Card " + (draggables.Count + 1), cards, 0, 0, 300, 300).AddComponent<DragAndDropDraggable>();
                    draggables.Add(card.Set("background", Ui.Image("Background", card.transform)).Set("ilustration", Ui.Image("Illustration", card.transform))
                        .Set("sentence", Ui.Text("Sentence", card.transform, "")).Set("manager", panel).Set("spawner", spawner)
                        .Set("currentContainer", spawner).Set("smoothness", 0.1f).Set("scaleOnDragging", new Vector3(1.1f, 1.1f, 1)));
                }
            return panel.Set("_mechanic", mechanic).Set("sentenceLabel", question).Set("selectButton", select)
                .Set("containers", targets).Set("spawners", items).Set("draggables", draggables).Set("poolsList", Pools(typeof(T),
                    ("Encabezados", Color.white, new[] { "encabezado_2d", "encabezado_3d", "encabezado_agudo", "encabezado_obtuso" }),
                    ("Tarjetas", new Color(1f, 0.9f, 0.6f), new[] { "tarjeta", "tarjeta_a", "tarjeta_b", "tarjeta_c", "tarjeta_d" }),
                    ("Figuras", new Color(0.7f, 0.9f, 1f), new[] { "triangulo", "cuadrado", "pentagono", "hexagono", "rectangulo", "circulo", "cubo", "cono" }),
                    ("Ángulos", new Color(0.8f, 1f, 0.7f), new[] { "angulo_30", "angulo_60", "angulo_120", "angulo_150" })));
        }

        /// <summary>Two groups of two seats over one spawner of four, with the rows' layout elements and second rows.</summary>
        static T ClassifyPad<T>(string name, string mechanic) where T : DragAndDropMechanic
        {
            T panel = DragPad<T>(name, mechanic, 2, 2, 1, 4);
            Transform targets = panel.transform.Find("Targets"), items = panel.transform.Find("Items");
            return panel.Set("itemContainerElement", items.gameObject.AddComponent<LayoutElement>())
                .Set("targetContainerElement", targets.gameObject.AddComponent<LayoutElement>())
                .Set("itemConteinerSecondRow", Ui.Node("Second Row", items))
                .Set("targetConteinerSecondRow", targets.Cast<Transform>().Select(group => Ui.Node("Second Row", group)).ToList());
        }

        /// <summary>A row of containers across the pad, each with its seats side by side.</summary>
        static List<DragAndDropContainer> Row(string name, Transform parent, float y, int count, int seats)
        {
            var row = new List<DragAndDropContainer>();
            float width = 1600f / count;
            for (int i = 0; i < count; i++)
            {
                var container = Ui.Box(name + " " + (i + 1), parent, (i + 0.5f) * width - 800, y, width, 350).AddComponent<DragAndDropContainer>();
                var list = new List<DragAndDropContainer.Seat>();
                for (int s = 0; s < seats; s++)
                    list.Add(new DragAndDropContainer.Seat { place = Ui.Box("Seat " + (s + 1), container.transform, (s + 0.5f) * width / seats - width / 2, 0, 300, 300).transform });
                row.Add(container.Set("seats", list));
            }
            return row;
        }

        /// <summary>A group's header, over it.</summary>
        static T Header<T>(string name, Component panel, float x) where T : Graphic
        {
            return Ui.Box(name, panel.transform.Find("Targets"), x, 400, 600, 100, typeof(T)).GetComponent<T>();
        }

        /// <summary>
        /// The mechanic's pools of card sprites (its private CardsPool struct), each with its card colour, the headers' pool
        /// first.
        /// </summary>
        static IList Pools(Type mechanic, params (string name, Color color, string[] sprites)[] pools)
        {
            Type pool = mechanic.GetNestedType("CardsPool", BindingFlags.NonPublic);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(pool));
            foreach (var p in pools)
                list.Add(Activator.CreateInstance(pool).Set("name", p.name).Set("color", p.color).Set("spritesList", p.sprites.Select(s => Sprite.Create(s)).ToList()));
            return list;
        }
    }
}
