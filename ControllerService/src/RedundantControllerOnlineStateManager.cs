/*
 * Groups a list of per-controller online-state managers behind index-based access, and re-raises
 * each controller's online and interface-id change events as this object's own events, tagged with
 * that controller's current position in the list. The constructor, AddController and
 * ReplaceController attach handlers; ReplaceController and Dispose detach them, which keeps the
 * list and the event wiring in step. Interface ids are set one at a time or in a batch, and both
 * paths reject a non-empty id that another online controller already holds. After disposal,
 * AddController, SetOnline and SetOffline return without doing anything.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace ControllerService
{
    /// <summary>
    /// 중복 컨트롤러의 온라인 상태를 관리하는 서비스 기본 클래스
    /// </summary>
    public class RedundantControllerOnlineStateManager: IRedundantControllerOnlineStateManager, IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool) and read by AddController, SetOnline and SetOffline; it is
        /// protected so overrides of Dispose can see it.
        /// </summary>
        protected bool _disposed = false;
        /// <summary>
        /// The caller's list object is kept by reference, so a controller's position here is the
        /// index reported in events and used by every index-based method.
        /// </summary>
        private readonly List<IControllerOnlineStateManager> _controllers;
        
        /// <summary>
        /// 서버 OnlineChanged 이벤트
        /// </summary>
        public event EventHandler<ControllerOnlineStatusState>? OnlineStatusChanged;

       /// <summary>
       /// 붙임 장치 구성 변경 이벤트
       /// </summary>
       public event EventHandler<ControllerInterfacesIdState>? InterfaceIdChanged;

        /// <summary>
        /// 컨트롤러블 제연설비 전체 
        /// </summary>
           public int InterfacesCount => _controllers.Count;
        
        /// <summary>
        /// 인덱스로 접점표시반 온라인 상태 확인
        /// </summary>
        /// <param name="index">접점표시반 인덱스</param>
        /// <returns>접점표시반 온라인 상태</returns>
        public bool IsInterfaceOnline(uint index)
        {
            // An out-of-range index makes ElementAtOrDefault return null, so this reports offline
            // instead of throwing; a uint above int.MaxValue casts to a negative int and gives the
            // same result.
            var controller = _controllers.ElementAtOrDefault((int)index);
            return controller?.IsOnline ?? false;
        }
        
        public RedundantControllerOnlineStateManager(List<IControllerOnlineStateManager> controllers)
        {
            _controllers = controllers;
            foreach (var controller in _controllers)
                SubscribeController(controller);
        }
        
        /// <summary>
        /// 접점표시반 온라인 상태 변경 알림
        /// </summary>
        /// <param name="sender">이벤트 발생원</param>
        /// <param name="isOnline">접점표시반 온라인 상태</param>
        private void OnOnlineStatusChanged(object? sender, bool isOnline)
        {
            // One handler serves every controller, so the sender is the only way to tell which
            // controller raised the event.
            if (sender is not IControllerOnlineStateManager controller)
                throw new ArgumentOutOfRangeException(nameof(sender));
            
            // The index is looked up when the event fires, so after ReplaceController the new
            // controller reports the slot it took over.
            var index = _controllers.IndexOf(controller);
            if (index == -1)
                throw new ArgumentOutOfRangeException(nameof(sender));
            
            OnlineStatusChanged?.Invoke(this, new ControllerOnlineStatusState
            {
                Index = (uint)index,
                IsOnline = isOnline
            });
        }

        /// <summary>
        /// 접점표시반 아이디 변경 이벤트 처리
        /// </summary>
        /// <param name="sender">이벤트 발생원</param>
        /// <param name="interfaceId">접점표시반 아이디</param>
        private void OnInterfaceIdChanged(object? sender, string interfaceId)
        {
            if (sender is not IControllerOnlineStateManager controller)
                throw new ArgumentOutOfRangeException(nameof(sender));
            
            var index = _controllers.IndexOf(controller);
            if (index == -1)
                throw new ArgumentOutOfRangeException(nameof(sender));

            InterfaceIdChanged?.Invoke(this, new ControllerInterfacesIdState
            {
                Index = (uint)index,
                InterfaceId = interfaceId
            });
        }
        
        /// <summary>
        /// 접점표시반 추가 
        /// </summary>
        /// <param name="controller">접점표시반</param>
        public void AddController(IControllerOnlineStateManager controller)
        {
            if(_disposed)
                return;
            
            // Appended, so the new controller's index equals the count before the call.
            this._controllers.Add(controller);
            SubscribeController(controller);
        }
        
        
        /// <summary>
        /// 접점표시반 Interface Id 업데이트
        /// </summary>
        /// <param name="interfaceId">접점표시반 Interface Id</param>
        /// <exception cref="ArgumentOutOfRangeException">접점표시반이 존재하지 않는 경우</exception>
        public void SetInterfaceId(uint index, string interfaceId)
        {
            var controller = _controllers.ElementAtOrDefault((int)index);
            if(controller == null)
                throw new ArgumentOutOfRangeException(nameof(controller));
            
            // Only an online controller holding the same non-empty id blocks the change; offline
            // duplicates are allowed. For example, with controller 0 online as "A", setting index
            // 1 to "A" throws, but it succeeds if 0 is offline, and afterwards
            // IsControllerOnline("A") finds controller 0 first.
            foreach (var other in _controllers)
            {
                if (other == controller)
                    continue;
                
                if (interfaceId.Length > 0 && other.InterfaceId == interfaceId && other.IsOnline)
                    throw new ArgumentException("Interface id is already used by an online controller.", nameof(interfaceId));
            }
            
            controller.InterfaceId = interfaceId;
        }
        
        /// <summary>
        /// 접점표시반 Interface Id 일괄 업데이트
        /// </summary>
        /// <param name="interfaceIds">접점표시반 인덱스별 Interface Id</param>
        /// <exception cref="ArgumentOutOfRangeException">접점표시반이 존재하지 않는 경우</exception>
        /// <exception cref="ArgumentException">Interface Id가 중복된 경우</exception>
        public void SetInterfacesId(Dictionary<uint, string> interfaceIds)
        {
            // First pass checks every index and every non-empty duplicate in the batch before
            // anything is changed; empty ids are never added to the set.
            var usedInterfaceIds = new HashSet<string>();
            foreach (var (index, interfaceId) in interfaceIds)
            {
                if (_controllers.ElementAtOrDefault((int)index) == null)
                    throw new ArgumentOutOfRangeException(nameof(interfaceIds));
                
                if (interfaceId.Length > 0 && !usedInterfaceIds.Add(interfaceId))
                    throw new ArgumentException("Duplicate interface id.", nameof(interfaceIds));
            }
            
            // Controllers outside the batch that are online and hold one of the batch's ids block
            // the whole batch.
            for (var i = 0; i < _controllers.Count; i++)
            {
                var other = _controllers[i];
                if (!interfaceIds.ContainsKey((uint)i) && other.IsOnline && usedInterfaceIds.Contains(other.InterfaceId))
                    throw new ArgumentException("Interface id is already used by an online controller.", nameof(interfaceIds));
            }
            
            // Controllers whose id will change go offline before any id is written, so the
            // per-entry check in SetInterfaceId does not trip on batch members. For a swap of
            // 0:"A"→"B" and 1:"B"→"A" with both online, both go offline first, and then both
            // assignments pass.
            foreach (var (index, interfaceId) in interfaceIds)
            {
                var controller = _controllers.ElementAtOrDefault((int)index);
                if (GetInterfaceId(index) != interfaceId)
                    controller?.SetOffline();
            }
            
            foreach (var (index, interfaceId) in interfaceIds)
                SetInterfaceId(index, interfaceId);
        }
        
               
        /// <summary>
        /// 인터페이스 아이디로 접점표시반 온라인 상태 확인
        /// </summary>
        /// <param name="interfaceId">접점표시반 인터페이스 아이디</param>
        /// <returns>접점표시반 온라인 상태</returns>
        /// <exception cref="ArgumentOutOfRangeException">접점표시반이 존재하지 않는 경우</exception>
        public bool IsControllerOnline(string interfaceId)
        {
            // Uses an ordinal match and takes the first controller in list order; an unknown id
            // throws, unlike the index-based lookup, which returns false.
            var controller = _controllers.Find(c => c.InterfaceId.Equals(interfaceId, StringComparison.Ordinal));
            if (controller == null)
                throw new ArgumentOutOfRangeException(nameof(interfaceId));
            return controller.IsOnline;
        }
        
        /// <summary>
        /// 접점표시반 인터페이스 ID 확인
        /// </summary>
        /// <param name="index">접점표시반 인덱스</param>
        /// <returns>접점표시반 인터페이스 ID</returns>
        public string GetInterfaceId(uint index)
        {
            // A missing index gives an empty string rather than an exception.
            return _controllers.ElementAtOrDefault((int)index)?.InterfaceId ?? string.Empty;
        }
        
        /// <summary>
        /// 접점 표시반 온라인 상태 이벤트 등록
        /// </summary>
        /// <param name="controller">접점 표시반</param>
       private void SubscribeController(IControllerOnlineStateManager controller)
        {
            // Subscribing twice would deliver each event twice, so every list entry must be
            // subscribed exactly once.
            controller.OnlineStatusChanged += OnOnlineStatusChanged;
            controller.InterfaceIdChanged += OnInterfaceIdChanged;
        }
        
        /// <summary>
        /// 접점 표시반 온라인 상태 이벤트 해제
        /// </summary>
        /// <param name="controller">접점 표시반</param>
        private void UnsubscribeController(IControllerOnlineStateManager controller)
        {
            controller.OnlineStatusChanged -= OnOnlineStatusChanged;
            controller.InterfaceIdChanged -= OnInterfaceIdChanged;
        }
        
        /// <summary>
        /// 접점표시반 교체 
        /// </summary>
        /// <param name="index">접점표시반 인덱스</param>
        /// <param name="controller">온라인 관리 정보</param>
        public void ReplaceController(int index, IControllerOnlineStateManager controller)
        {
            // An out-of-range index gives null here, and the indexer assignment below then throws,
            // so this method cannot append. The old controller is detached first so its events
            // stop surfacing under this index.
            var oldController = _controllers.ElementAtOrDefault(index);
            if (oldController != null)
                UnsubscribeController(oldController);
            _controllers[index] = controller;
            SubscribeController(controller);
        }
        
        /// <inheritdoc />
        public void SetOnline(uint index)
        {
            if(_disposed)
                return;
            
            // Unlike IsInterfaceOnline, a missing index throws here instead of being ignored.
            IControllerOnlineStateManager? controller = _controllers.ElementAtOrDefault((int)index);
            if(controller == null)
                throw new ArgumentOutOfRangeException(nameof(index));
            
            controller.SetOnline();
        }
        
        /// <inheritdoc />
        public void SetOffline(uint index)
        {
            if(_disposed)
                return;
            
            IControllerOnlineStateManager? controller = _controllers.ElementAtOrDefault((int)index);
            if(controller == null)
                throw new ArgumentOutOfRangeException(nameof(index));
            
            controller.SetOffline();
        }

        #region IDisposable
        
        /// <summary>
        /// Public entry of the dispose pattern; suppressing finalization tells the runtime no
        /// finalizer cleanup is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            
            // Handlers are detached only on an explicit Dispose; the controllers themselves are
            // not disposed and stay in the list.
            if (disposing)
            {
                foreach (var controller in _controllers)
                    UnsubscribeController(controller);
            }
            
            // Set last so a second call returns early at the guard above.
            _disposed = true;
        }
        #endregion
    }
}
