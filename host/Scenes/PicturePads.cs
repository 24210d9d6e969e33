/*
 * Builds the prefabs of two picture answer pads and hands each component its parts through chained
 * Set calls. MultipleChoiceImage extends the shared multiple choice pad with a picture and its
 * sprites. FindObject builds the question, a three-step hint row, a select button and two picture
 * scenes from Template. In each scene every item is a button whose click goes to its own
 * template's SelectItem with that item, so the template, not the pad, receives the tapped item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    public static partial class PadScene
    {
        /// <summary>The multiple choice pad with a picture: the exercise's image, looked up by name in the pad's assets.</summary>
        static AnswerPanel MultipleChoiceImage()
        {
            // The generic builder gets the mechanic type and both names; the picture is then added
            // under the returned panel's own transform.
            var panel = MultipleChoice<MultipleChoiceImageMechanic>("Multiple Choice Image", "MultipleChoiceImage");
            return panel.Set("image", Ui.Image("Picture", panel.transform))
                .Set("assetsList", new List<Sprite> { Sprite.Create("triangulo"), Sprite.Create("angulo_recto") });
        }

        /// <summary>The find object pad: the question, a picture scene per image whose items are tapped, the hint row and the select button.</summary>
        static AnswerPanel FindObject()
        {
            GameObject prefab = Engine.CreatePrefab("Find Object");
            prefab.AddComponent<RectTransform>();
            var panel = prefab.AddComponent<FindObjectMechanic>();
            GameObject hints = Ui.Node("Hints", prefab.transform);
            var hintImages = new Image[3];
            // There is one arrow fewer than hint images, so one goes between each neighbouring
            // pair: with three hints, Arrow 1 and Arrow 2.
            var arrows = new Image[hintImages.Length - 1];
            for (int i = 0; i < hintImages.Length; i++)
            {
                // Each hint image sits in its own node, numbered from 1, while the arrows are
                // direct children of Hints.
                hintImages[i] = Ui.Image("Image", Ui.Node("Hint " + (i + 1), hints.transform).transform);
                if (i > 0) arrows[i - 1] = Ui.Image("Arrow " + i, hints.transform);
            }
            panel.Set("_mechanic", "FindObject").Set("sentenceLabel", Ui.Text("Question", prefab.transform, ""))
                .Set("templateContainer", (RectTransform)Ui.Node("Templates", prefab.transform).transform)
                .Set("hintImageContainer", hints).Set("hintImage", hintImages).Set("arrow", arrows).Set("unknow", Sprite.Create("Unknown"))
                .Set("selectButton", Ui.Button("Select", prefab.transform, "Elegir", panel, nameof(FindObjectMechanic.SelectAnswer)))
                .Set("templateList", new List<FindObjectTemplate>
                {
                    Template("plaza", "reloj", "ventana", "puerta", "banco", "senal"),
                    Template("sala_clases", "transportador", "regla", "pizarra", "libro", "lapiz")
                });
            return panel;
        }

        /// <summary>A picture scene and its items: buttons that select themselves in the template, pulsing when hinted.</summary>
        static FindObjectTemplate Template(string id, params string[] items)
        {
            // The id names the prefab, its background sprite and the template's _ID alike.
            GameObject prefab = Engine.CreatePrefab(id);
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<Image>().sprite = Sprite.Create(id);
            var template = prefab.AddComponent<FindObjectTemplate>();
            var list = new List<FindObjectItem>();
            foreach (string name in items)
            {
                // The button is made with no click target because the item its click needs does
                // not exist yet; the click is wired once it does.
                Button button = Ui.Button(name, prefab.transform, "", null, null);
                GameObject aurea = Ui.Image("Aurea", button.transform).gameObject;
                aurea.SetActive(false);
                // Each curve starts and ends at 0, so the hint pulse and the signal wobble return
                // the item to rest; the rotation swings to 10 at a quarter and to -10 at three
                // quarters.
                var item = button.gameObject.AddComponent<FindObjectItem>().Set("_ID", name).Set("image", button.GetComponent<Image>())
                    .Set("aurea", aurea).Set("hintDuration", 1f).Set("pushableSignalDuration", 1f)
                    .Set("hintAnimation", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.2f), new Keyframe(1, 0)))
                    .Set("signalScale", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.1f), new Keyframe(1, 0)))
                    .Set("signalRotation", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 10), new Keyframe(0.75f, -10), new Keyframe(1, 0)));
                button.OnClick(template, nameof(FindObjectTemplate.SelectItem), item);
                list.Add(item);
            }
            template.useImageHint = template.hintAllItems = true;
            return template.Set("_ID", id).Set("itemList", list);
        }
    }
}
