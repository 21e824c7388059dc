// Stand-in for the Unity engine's player loop (Unity engine), written for this project's scripts: object
// registry, messages, coroutines, Invoke, Destroy, Instantiate and scene loading. Driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        internal sealed class InvokeCall
        {
            internal MonoBehaviour m_Owner;
            internal string m_Method;
            internal double m_Due;
            internal bool m_Cancelled;
        }

        const BindingFlags k_Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly List<Action> s_Later = new List<Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        internal static int s_Frame;
        internal static double s_Time;
        internal static string s_ActiveScene = "";
        static bool s_InEndOfFrame;

        // Runs the action at the start of the next Step.
        internal static void Later(Action inAction)
        {
            s_Later.Add(inAction);
        }

        internal static void Step(float inDeltaTime)
        {
            ++s_Frame;
            s_Time += inDeltaTime;
            Time.deltaTime = inDeltaTime;
            Input.s_Keys.BeginFrame();
            Input.s_Mouse.BeginFrame();
            EngineHost.BeginFrame();
            Action[] later = s_Later.ToArray();
            s_Later.Clear();
            foreach (Action action in later)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            AdvanceLoads();
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (!behaviour.m_Started && behaviour.m_OnEnableCalled && behaviour.m_CreatedFrame < s_Frame && !behaviour.m_Destroyed)
                {
                    behaviour.m_Started = true;
                    Send(behaviour, "Start");
                }
            }
            SendToStarted("Update");
            RunInvokes();
            RunCoroutines(false);
            SendToStarted("LateUpdate");
            s_InEndOfFrame = true;
            RunCoroutines(true);
            s_InEndOfFrame = false;
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object dying in batch)
                {
                    DestroyNow(dying);
                }
            }
            Cleanup();
        }

        static void SendToStarted(string inMessage)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Started && behaviour.m_OnEnableCalled && !behaviour.m_Destroyed)
                {
                    Send(behaviour, inMessage);
                }
            }
        }

        static void Cleanup()
        {
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(behaviour => behaviour.m_Destroyed);
            s_Coroutines.RemoveAll(coroutine => coroutine.m_Done);
            s_Invokes.RemoveAll(call => call.m_Cancelled);
        }

        // ---- messages

        // A method of that name without parameters, of any access, on the class or its bases.
        static MethodInfo FindMethod(Type inType, string inName)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Methods.TryGetValue(inType, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_Methods[inType] = methods;
            }
            MethodInfo method;
            if (!methods.TryGetValue(inName, out method))
            {
                for (Type type = inType; method == null && type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(inName, k_Declared, null, Type.EmptyTypes, null);
                }
                methods[inName] = method;
            }
            return method;
        }

        static object Call(object inTarget, MethodInfo inMethod)
        {
            try
            {
                return inMethod.Invoke(inTarget, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Send(MonoBehaviour inBehaviour, string inMessage)
        {
            MethodInfo method = FindMethod(inBehaviour.GetType(), inMessage);
            if (method != null)
            {
                IEnumerator routine = Call(inBehaviour, method) as IEnumerator;
                if (routine != null && inBehaviour.gameObject.activeInHierarchy)
                {
                    StartCoroutine(inBehaviour, routine);
                }
            }
        }

        // After the object's active state in the hierarchy changed: Awake on first activation, then
        // OnEnable, or OnDisable and the coroutines stopped; for the object and its children.
        internal static void RefreshActive(GameObject inObject)
        {
            if (inObject.m_IsAsset || inObject.m_Destroyed)
            {
                return;
            }
            bool active = inObject.activeInHierarchy;
            foreach (Component component in inObject.m_Components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour == null || behaviour.m_Destroyed)
                {
                    continue;
                }
                if (active)
                {
                    if (!inObject.activeInHierarchy)
                    {
                        break;
                    }
                    if (!behaviour.m_Awoken)
                    {
                        behaviour.m_Awoken = true;
                        Send(behaviour, "Awake");
                    }
                    UpdateEnabled(behaviour);
                }
                else
                {
                    UpdateEnabled(behaviour);
                    StopCoroutines(behaviour);
                }
            }
            foreach (Transform child in inObject.m_Transform.m_Children.ToArray())
            {
                RefreshActive(child.m_GameObject);
            }
        }

        internal static void UpdateEnabled(MonoBehaviour inBehaviour)
        {
            GameObject go = inBehaviour.m_GameObject;
            bool enabled = inBehaviour.m_Awoken && !inBehaviour.m_Destroyed && inBehaviour.enabled && !go.m_IsAsset && go.activeInHierarchy;
            if (enabled != inBehaviour.m_OnEnableCalled)
            {
                inBehaviour.m_OnEnableCalled = enabled;
                Send(inBehaviour, enabled ? "OnEnable" : "OnDisable");
            }
        }

        // ---- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour inOwner, IEnumerator inRoutine)
        {
            Coroutine coroutine = new Coroutine(inOwner, inRoutine);
            s_Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        // Runs the coroutine to its next yield and notes what it waits for.
        static void Advance(Coroutine inCoroutine)
        {
            while (!inCoroutine.m_Done)
            {
                bool more;
                try
                {
                    more = inCoroutine.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (inCoroutine.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(inCoroutine);
                    return;
                }
                object current = inCoroutine.m_Routine.Current;
                if (current is IEnumerator)
                {
                    current = StartCoroutine(inCoroutine.m_Owner, (IEnumerator)current);
                }
                Coroutine child = current as Coroutine;
                if (child != null)
                {
                    if (child.m_Done)
                    {
                        continue;
                    }
                    inCoroutine.m_Wait = Coroutine.Wait.Child;
                    inCoroutine.m_Child = child;
                    return;
                }
                inCoroutine.m_ResumeFrame = s_Frame + 1;
                if (current is WaitForSeconds)
                {
                    inCoroutine.m_Wait = Coroutine.Wait.Seconds;
                    inCoroutine.m_ResumeTime = s_Time + ((WaitForSeconds)current).m_Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    inCoroutine.m_Wait = Coroutine.Wait.EndOfFrame;
                    inCoroutine.m_ResumeFrame = s_InEndOfFrame ? s_Frame + 1 : s_Frame;
                }
                else if (current is AsyncOperation)
                {
                    inCoroutine.m_Wait = Coroutine.Wait.Operation;
                    inCoroutine.m_Operation = (AsyncOperation)current;
                }
                else
                {
                    inCoroutine.m_Wait = Coroutine.Wait.NextFrame;
                }
                return;
            }
        }

        // A finished coroutine resumes the ones waiting for it at once.
        static void Finish(Coroutine inCoroutine)
        {
            inCoroutine.m_Done = true;
            foreach (Coroutine waiter in s_Coroutines.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == Coroutine.Wait.Child && waiter.m_Child == inCoroutine)
                {
                    waiter.m_Wait = Coroutine.Wait.NextFrame;
                    waiter.m_Child = null;
                    Advance(waiter);
                }
            }
        }

        static void RunCoroutines(bool inEndOfFrame)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Done || s_Frame < coroutine.m_ResumeFrame)
                {
                    continue;
                }
                bool ready;
                switch (coroutine.m_Wait)
                {
                    case Coroutine.Wait.EndOfFrame:
                        ready = inEndOfFrame;
                        break;
                    case Coroutine.Wait.NextFrame:
                        ready = !inEndOfFrame;
                        break;
                    case Coroutine.Wait.Seconds:
                        ready = !inEndOfFrame && s_Time + 1e-6 >= coroutine.m_ResumeTime;
                        break;
                    case Coroutine.Wait.Operation:
                        ready = !inEndOfFrame && coroutine.m_Operation.isDone;
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (!ready)
                {
                    continue;
                }
                if (coroutine.m_Owner.m_Destroyed || !coroutine.m_Owner.m_GameObject.activeInHierarchy)
                {
                    coroutine.m_Done = true;
                    continue;
                }
                Advance(coroutine);
            }
            s_Coroutines.RemoveAll(coroutine => coroutine.m_Done);
        }

        internal static void StopCoroutines(MonoBehaviour inOwner)
        {
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (ReferenceEquals(coroutine.m_Owner, inOwner))
                {
                    coroutine.m_Done = true;
                }
            }
        }

        // A due call runs even if the behaviour is disabled or its object inactive; only CancelInvoke and Destroy stop it.
        static void RunInvokes()
        {
            foreach (InvokeCall call in s_Invokes.ToArray())
            {
                if (call.m_Cancelled || call.m_Due > s_Time + 1e-6)
                {
                    continue;
                }
                call.m_Cancelled = true;
                MonoBehaviour owner = call.m_Owner;
                if (owner.m_Destroyed)
                {
                    continue;
                }
                MethodInfo method = FindMethod(owner.GetType(), call.m_Method);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + call.m_Method + " couldn't be called.");
                    continue;
                }
                Call(owner, method);
            }
            s_Invokes.RemoveAll(call => call.m_Cancelled);
        }

        internal static void CancelInvokes(MonoBehaviour inOwner)
        {
            foreach (InvokeCall call in s_Invokes)
            {
                if (ReferenceEquals(call.m_Owner, inOwner))
                {
                    call.m_Cancelled = true;
                }
            }
        }

        // ---- Destroy

        static void DestroyNow(Object inObject)
        {
            if (inObject.m_Destroyed)
            {
                return;
            }
            GameObject go = inObject as GameObject;
            Component component = inObject as Component;
            if (go != null)
            {
                DestroyObject(go, true);
                Transform parent = go.m_Transform.m_Parent;
                if (!ReferenceEquals(parent, null))
                {
                    parent.m_Children.Remove(go.m_Transform);
                }
            }
            else if (component is Transform)
            {
                inObject.m_DestroyPending = false;
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (component != null)
            {
                DestroyComponent(component, true);
                component.m_GameObject.m_Components.Remove(component);
            }
            else
            {
                inObject.m_Destroyed = true;
            }
        }

        // The object with its components and children; OnDisable and OnDestroy when inMessages.
        static void DestroyObject(GameObject inObject, bool inMessages)
        {
            if (inObject.m_Destroyed)
            {
                return;
            }
            foreach (Component component in inObject.m_Components.ToArray())
            {
                DestroyComponent(component, inMessages);
            }
            foreach (Transform child in inObject.m_Transform.m_Children.ToArray())
            {
                DestroyObject(child.m_GameObject, inMessages);
            }
            inObject.m_Destroyed = true;
        }

        static void DestroyComponent(Component inComponent, bool inMessages)
        {
            if (inComponent.m_Destroyed)
            {
                return;
            }
            MonoBehaviour behaviour = inComponent as MonoBehaviour;
            if (behaviour != null && inMessages && !behaviour.m_GameObject.m_IsAsset)
            {
                if (behaviour.m_OnEnableCalled)
                {
                    behaviour.m_OnEnableCalled = false;
                    Send(behaviour, "OnDisable");
                }
                // Only objects that were once active (awoken) get OnDestroy.
                if (behaviour.m_Awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
            }
            inComponent.m_Destroyed = true;
            if (behaviour != null)
            {
                behaviour.m_OnEnableCalled = false;
                StopCoroutines(behaviour);
                CancelInvokes(behaviour);
            }
        }

        // ---- scenes and assets

        internal static void LoadSceneNow(string inScene)
        {
            Action build;
            if (!s_Scenes.TryGetValue(inScene, out build))
            {
                Debug.LogError("Scene '" + inScene + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_DontDestroyOnLoad)
                {
                    DestroyObject(go, true);
                }
            }
            Cleanup();
            s_ActiveScene = inScene;
            build();
            EngineHost.RaiseSceneLoaded(inScene);
        }

        // Progress reaches 0.9 over two frames; the scene is switched on a later frame once activation
        // is allowed.
        static void AdvanceLoads()
        {
            foreach (AsyncOperation operation in s_Loads.ToArray())
            {
                if (operation.progress < 0.9f)
                {
                    operation.progress = Math.Min(0.9f, operation.progress + 0.5f);
                }
                else if (operation.allowSceneActivation)
                {
                    s_Loads.Remove(operation);
                    LoadSceneNow(operation.m_Scene);
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
        }

        // A registered prefab leaves the scene (and its parent there): it is not found, not updated and
        // survives scene loads.
        internal static void MakeAsset(GameObject inObject)
        {
            MarkAsset(inObject);
            inObject.m_Transform.SetParent(null, true);
        }

        static void MarkAsset(GameObject inObject)
        {
            inObject.m_IsAsset = true;
            s_Objects.Remove(inObject);
            foreach (Component component in inObject.m_Components)
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    s_Behaviours.Remove(behaviour);
                    behaviour.m_OnEnableCalled = false;
                    StopCoroutines(behaviour);
                    CancelInvokes(behaviour);
                }
            }
            foreach (Transform child in inObject.m_Transform.m_Children)
            {
                MarkAsset(child.m_GameObject);
            }
        }

        internal static void ResetAll()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                DestroyObject(go, false);
            }
            foreach (Object asset in s_Assets.Values)
            {
                if (asset is GameObject)
                {
                    DestroyObject((GameObject)asset, false);
                }
                asset.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_Loads.Clear();
            s_Scenes.Clear();
            s_Assets.Clear();
            s_Later.Clear();
            s_Frame = 0;
            s_Time = 0;
            Time.deltaTime = 0f;
            s_ActiveScene = "";
            Input.s_Keys.Clear();
            Input.s_Mouse.Clear();
        }

        // ---- Instantiate

        // Copies the object's hierarchy: new components (constructors run), then their serialized fields,
        // with references inside the hierarchy pointed at the copies; then Awake/OnEnable if active.
        internal static Object Clone(Object inOriginal, Transform inParent, bool inHasParent, bool inHasPose, Vector3 inPosition, Quaternion inRotation)
        {
            if (ReferenceEquals(inOriginal, null) || inOriginal.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = inOriginal as GameObject;
            if (source == null && inOriginal is Component)
            {
                source = ((Component)inOriginal).m_GameObject;
            }
            if (source == null)
            {
                Object asset = inOriginal.CopyAsset();
                asset.m_Name = inOriginal.m_Name + "(Clone)";
                return asset;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> components = new List<Component>();
            GameObject copy = CloneObject(source, map, components);
            copy.m_Name = source.m_Name + "(Clone)";
            Transform transform = copy.m_Transform;
            if (inHasParent && !ReferenceEquals(inParent, null))
            {
                transform.m_Parent = inParent;
                inParent.m_Children.Add(transform);
            }
            else
            {
                transform.position = source.m_Transform.position;
                transform.rotation = source.m_Transform.rotation;
            }
            if (inHasPose)
            {
                transform.position = inPosition;
                transform.rotation = inRotation;
            }
            foreach (Component component in components)
            {
                object target = map[component];
                foreach (FieldInfo field in SerializedFields(component.GetType()))
                {
                    field.SetValue(target, CopyValue(field.GetValue(component), map));
                }
            }
            if (copy.activeInHierarchy)
            {
                RefreshActive(copy);
            }
            return (Object)map[inOriginal];
        }

        static GameObject CloneObject(GameObject inSource, Dictionary<object, object> inMap, List<Component> inComponents)
        {
            GameObject copy = new GameObject(inSource.m_Name);
            copy.m_ActiveSelf = inSource.m_ActiveSelf;
            copy.tag = inSource.tag;
            copy.layer = inSource.layer;
            Transform transform = copy.m_Transform;
            transform.localPosition = inSource.m_Transform.localPosition;
            transform.localRotation = inSource.m_Transform.localRotation;
            transform.localScale = inSource.m_Transform.localScale;
            inMap[inSource] = copy;
            inMap[inSource.m_Transform] = transform;
            foreach (Component component in inSource.m_Components)
            {
                if (!(component is Transform) && !component.m_Destroyed)
                {
                    inMap[component] = copy.AddComponentRaw(component.GetType());
                    inComponents.Add(component);
                }
            }
            foreach (Transform child in inSource.m_Transform.m_Children)
            {
                Transform childCopy = CloneObject(child.m_GameObject, inMap, inComponents).m_Transform;
                childCopy.m_Parent = transform;
                transform.m_Children.Add(childCopy);
            }
            return copy;
        }

        // Public and [SerializeField] instance fields, not [NonSerialized] or readonly, of serializable
        // types, from the class and its bases (the engine's own bookkeeping excluded).
        static FieldInfo[] SerializedFields(Type inType)
        {
            FieldInfo[] fields;
            if (!s_Fields.TryGetValue(inType, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type type = inType; type != null && type != typeof(object); type = type.BaseType)
                {
                    if (type == typeof(MonoBehaviour) || type == typeof(Component) || type == typeof(Object) || type == typeof(Transform))
                    {
                        continue;
                    }
                    foreach (FieldInfo field in type.GetFields(k_Declared))
                    {
                        if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && IsSerializable(field.FieldType))
                        {
                            list.Add(field);
                        }
                    }
                }
                fields = list.ToArray();
                s_Fields[inType] = fields;
            }
            return fields;
        }

        // As the engine serializes: values, strings, engine objects, one-dimensional arrays and List<T> of
        // those, and [Serializable] classes. Delegates, dictionaries, interfaces etc. keep their initialisers.
        static bool IsSerializable(Type inType)
        {
            if (inType.IsValueType || inType == typeof(string) || typeof(Object).IsAssignableFrom(inType))
            {
                return true;
            }
            if (inType.IsArray)
            {
                // Nested containers such as int[][] or List<int[]> count as serializable here,
                // while Unity serializes none of them.
                return inType.GetArrayRank() == 1 && IsSerializable(inType.GetElementType());
            }
            if (inType.IsGenericType)
            {
                return inType.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(inType.GetGenericArguments()[0]);
            }
            return inType.IsClass && !inType.IsAbstract && inType.IsSerializable && !typeof(Delegate).IsAssignableFrom(inType)
                && (inType.Namespace == null || !inType.Namespace.StartsWith("System"));
        }

        static object CopyValue(object inValue, Dictionary<object, object> inMap)
        {
            // A null stays null in the copy. In Unity, a serialized array, List or [Serializable]
            // class field comes out empty or newly built instead.
            if (inValue == null)
            {
                return null;
            }
            object mapped;
            if (inValue is Object)
            {
                return inMap.TryGetValue(inValue, out mapped) ? mapped : inValue;
            }
            Type type = inValue.GetType();
            // Structs are returned whole, so an engine object inside a struct field is not pointed
            // at the copy, as Unity does for a serializable struct.
            if (type.IsValueType || inValue is string)
            {
                return inValue;
            }
            Array array = inValue as Array;
            if (array != null)
            {
                Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; ++i)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), inMap), i);
                }
                return arrayCopy;
            }
            IList list = inValue as IList;
            if (list != null)
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, inMap));
                }
                return listCopy;
            }
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo field in SerializedFields(type))
            {
                field.SetValue(copy, CopyValue(field.GetValue(inValue), inMap));
            }
            return copy;
        }
    }
}
