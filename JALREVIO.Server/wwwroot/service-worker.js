// No-op service worker (no caching): registered by the host page only so that the app stays installable.
self.addEventListener('fetch', () => { });
