/*
 * A Unity singleton component that drives the scenario runtime. Awake picks up the listener
 * components on the same GameObject and creates the Actor. Initialize loads save data and then
 * resources, and sets hasInitialized in the resource callback. StartEngine gives the actor a new
 * Parser, and after that Update advances the actor once per frame. Errors caught during these
 * steps are logged and passed to the exception listener, and the flag they set stops further
 * updates.
 */
using UnityEngine;
using System;

namespace ScenarioEngine {
  public class ScenarioEngine : Singleton<ScenarioEngine> {

    public Actor actor { get; private set; }
      
    [SerializeField]
    private History _history;
    public History history {
      get {
        return _history;
      }
    }

    public bool hasInitialized { get; private set; }
    public bool hasStarted { get; private set; }

    private SaveDataListener _saveDataListener;
    public static SaveDataListener saveDataListener {
      get {
        return instance._saveDataListener;
      }
    }

    private ExternalCommandListener _externalCommandListener;
    public static ExternalCommandListener externalCommandListener {
      get {
        return instance._externalCommandListener;
      }
    }

    private ExceptionListener _exceptionListener;
    public static ExceptionListener exceptionListener {
      get {
        return instance._exceptionListener;
      }
    }

    private bool isException;

    /// <summary>
    /// hasInitialized turns true only inside the ResourceManager callback. Exceptions thrown while
    /// that callback runs synchronously are caught here; a callback that runs later runs outside
    /// this try block.
    /// </summary>
    public void Initialize(string saveNamespace, string saveDataJsonString, Action callback) {
      CheckExceptionAndDo(() => {
        SaveData.Initialize(saveNamespace, saveDataJsonString);
        ResourceManager.Initialize(() => {
          hasInitialized = true;
          if(history != null) {
            history.Initialize();
          }
          if(callback != null) {
            callback();
          }
        });
      });
    }

    public void StartEngine() {
      // Reports the error instead of throwing it. This also sets isException, so Update stays
      // stopped even after a later Initialize.
      if(!hasInitialized) {
        TellException(new ScenarioEngineException("you must initialize ScenarioEngine!"));
        return;
      }

      actor.Start(new Parser());
      hasStarted = true;
    }

    protected override void Awake() {
      base.Awake();

      // GetComponent gives null when a listener component is absent. Of the three, only the
      // exception listener is checked for null before use in this class.
      _saveDataListener = GetComponent<SaveDataListener>();
      _externalCommandListener = GetComponent<ExternalCommandListener>();
      _exceptionListener = GetComponent<ExceptionListener>();

      actor = new Actor();
    }

    // Update is called once per frame
    void Update () {
      // The actor is advanced only after Initialize has finished, StartEngine has run, and no
      // error has been reported.
      if(!hasInitialized || !hasStarted || isException) {
        return;
      }

      CheckExceptionAndDo(() => {
        actor.Update();
      });
    }

    /// <summary>
    /// A ScenarioEngineException is passed on unchanged; any other exception is wrapped, with the
    /// original kept as InnerException.
    /// </summary>
    private void CheckExceptionAndDo(Action action) {
      try {
        action();
      } catch(ScenarioEngineException e) {
        TellException(e);
      } catch(Exception e) {
        TellException(e);
      }
    }

    private void OnDestroy() {
      Debugger.Log("Scenario Engine destroyed!");
    }

    private void TellException(ScenarioEngineException e) {
      Debugger.Log("Scenario engine error!", e.Message);
      // For a wrapped exception, the inner exception's stack trace is logged, because that is
      // where the error was thrown.
      Debugger.Log("error stack trace is", e.InnerException != null ? e.InnerException.StackTrace : e.StackTrace);
      isException = true;

      if(_exceptionListener != null) {
        _exceptionListener.OnException(e);
      }
    }

    private void TellException(Exception e) {
      TellException(new ScenarioEngineException(e.Message, e));
    }
  }

  /// <summary>
  /// The single exception type passed to the exception listener; the overload below turns other
  /// exceptions into this type.
  /// </summary>
  public class ScenarioEngineException : Exception {
     
    public ScenarioEngineException() { }
 
    public ScenarioEngineException(string message) : base(message) { }
 
    public ScenarioEngineException( string message, Exception inner ) : base(message, inner ) { }
  }
}
