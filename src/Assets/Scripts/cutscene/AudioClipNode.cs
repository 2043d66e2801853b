/*
 * Serialized "audioclip" node that builds an ActionAudioClip from a container name and a clip
 * name. Its fields carry no XML attributes, so XmlSerializer names their elements after the
 * fields.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Other")]
    public class AudioClipNode : ActionNode
    {
        public override string Type { get { return "audioclip"; } protected set { } }
        public string containerName;
        public string clipName;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionAudioClip();
            action.containerName = containerName;
            action.clipName = clipName;
            return action;
        }
    }
}
